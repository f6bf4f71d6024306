/*
 * Builds the town scene as inactive root objects, sets their fields from the shared assets and
 * prefabs, and then switches every root on at once so each Awake sees finished fields. The local
 * Root helper is the single path for roots: it creates each object inactive at a position and
 * records it in TownScene.Roots. The closing loop activates that list in the order the roots were
 * added. The returned TownScene keeps a handle to each root, and sceneName serves as the trigger
 * key of both event handlers.
 */
using System.Collections.Generic;
using CombatSystem;
using CombatSystem.Encounters;
using GameTime.UI;
using Library.Localization;
using Library.UI;
using Overworld.EnvironmentBehaviour;
using Overworld.OnZoneEnterEvents;
using Overworld.TopDownCharacterControls;
using Overworld.TopDownCharacterControls.Clickables;
using Overworld.UI;
using Serialization;
using Serialization.UI;
using Stores;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

namespace Example
{
    /// <summary>The town scene's objects.</summary>
    public class TownScene
    {
        /// <summary>
        /// Handles to the roots BuildTown makes, for callers to reach after the scene is active.
        /// </summary>
        public GameObject Localizer, Manager, Camera, Ground, Player, Node, Cauldron, Inn, Shop, Encounter, AfterBattle, ZoneEvents, Respawner, DayNight, Hud;
        /// <summary>
        /// Every root in creation order; BuildTown activates them in this order.
        /// </summary>
        public List<GameObject> Roots = new List<GameObject>();
    }

    public static partial class Builders
    {
        /// <summary>
        /// Builds the town (also the start scene: it holds the SerializationManager) and activates it:
        /// the manager first (it starts or loads the game), then the rest, as a scene load would.
        /// </summary>
        public static TownScene BuildTown(GameAssets a, Prefabs p, string sceneName = "townLevel")
        {
            TownScene t = new TownScene();
            // All roots go through this helper, so none is left out of the activation loop at the
            // end.
            GameObject Root(string name, float x, float y)
            {
                GameObject go = SceneObj(name, new Vector3(x, y, 0));
                t.Roots.Add(go);
                return go;
            }

            // Placed at y −100, away from the play area, like the other roots that have nothing to
            // click.
            t.Localizer = Root("Localizer", 0, -100);
            t.Localizer.AddComponent<I2.Loc.Localize>();
            t.Localizer.AddComponent<Text>();
            t.Localizer.AddComponent<GlobalLocalize>();

            t.Manager = Root("SerializationManager", 0, -100);
            // itemsToAdd repeats Herb and Ore, giving two of each plus one Potion; the other lists
            // come straight from GameAssets.
            Add<SerializationManager>(t.Manager, ("itemsToAdd", L(a.Herb, a.Herb, a.Ore, a.Ore, a.Potion)), ("randomItems", L(a.Herb, a.Ore, a.Gel)),
                ("randomTraits", L(a.Sturdy, a.Fresh)), ("recipeList", a.Recipes), ("traitList", a.TraitSerialization),
                ("adventurePartyMembers", a.PartyMembers), ("unlockList", a.Unlocks), ("possibleStarModifiers", a.StarModifiers),
                ("possibleWorldModifiers", a.WorldModifiers));

            t.Camera = Root("Main Camera", 0, 0);
            // The camera stands at z −10 facing the play plane, and the player controller is given
            // it as its aim camera.
            t.Camera.transform.position = new Vector3(0, 0, -10);
            Camera camera = t.Camera.AddComponent<Camera>();
            t.Ground = Root("Ground", 0, 0);
            // Tagged Ground, with a 200×200 collider at z 1, just behind the objects at z 0.
            t.Ground.tag = "Ground";
            t.Ground.transform.position = new Vector3(0, 0, 1);
            t.Ground.AddComponent<Collider>().size = new Vector3(200, 200, 1);

            t.Player = Root("Player", 0, 0);
            t.Player.tag = "Player";
            t.Player.AddComponent<Collider>();
            t.Player.AddComponent<Rigidbody>();
            t.Player.AddComponent<NavMeshAgent>();
            Add<PlayerController>(t.Player, ("aimCamera", camera));

            t.Node = Root("HerbNode", 5, 0);
            t.Node.AddComponent<Collider>();
            // Sets 2 and 3 as the minimum and maximum drops from a.NodeTable, and 2 as hoursLost.
            Add<CreateCollectionNodeMenuOnClick>(t.Node, ("menuPrefab", p.CollectionNodeUI), ("table", a.NodeTable), ("minimumDrops", 2), ("maximumDrops", 3), ("hoursLost", 2));

            t.Cauldron = Root("Cauldron", -5, 0);
            t.Cauldron.AddComponent<Collider>();
            Add<OpenCloseMenuOnClick>(t.Cauldron, ("menuPrefab", p.RecipeBook));

            t.Inn = Root("Inn", 0, 5);
            t.Inn.AddComponent<Collider>();
            // The inn's menu component is kept so ZoneChange can reference it; SavePoint and
            // RestPoint live on the same object.
            var innMenu = Add<CreateOverworldInteractableMenuOnClick>(t.Inn, ("menuPrefab", p.InteractableMenu));
            Add<SavePoint>(t.Inn, ("uiPrefab", p.SaveLoadGameUI));
            t.Inn.AddComponent<RestPoint>();
            // Travel targets forestLevel under the default unlock key, with an hourChange of 3.
            Add<ZoneChange>(t.Inn, ("menu", innMenu), ("buttonNameKey", "button.travel"), ("unlockKey", "default"), ("scene", "forestLevel"), ("hourChange", 3));

            t.Shop = Root("Shop", 0, -5);
            t.Shop.AddComponent<Collider>();
            var shopMenu = Add<CreateOverworldInteractableMenuOnClick>(t.Shop, ("menuPrefab", p.InteractableMenu));
            // A plain Store value rather than a component: 3 potions and 1 sword, with 2 days per
            // restock.
            Store store = new Store
            {
                StoreKey = "store.general",
                storeItems = L(new Store.StoreItem { item = a.Potion, count = 3 }, new Store.StoreItem { item = a.Sword, count = 1 }),
                DaysPerRestock = 2,
            };
            StoreNPC npc = Add<StoreNPC>(t.Shop, ("menu", shopMenu), ("store", store), ("menuPrefab", p.StoreUI));
            // StoreInherit's store field takes the StoreNPC component just added, not the Store
            // value, and it shares the shop's menu.
            Add<StoreInherit>(t.Shop, ("menu", shopMenu), ("store", npc), ("menuPrefab", p.StoreInheritUI), ("requirement", a.ReqConsumable));

            t.AfterBattle = Root("AfterBattleEvents", 0, -100);
            // Built before the encounter because EncounterObject's postDeathEvents points at this
            // handler; unlike the zone events below it does not set runOnStart.
            GameEventHandler afterBattle = Add<GameEventHandler>(t.AfterBattle, ("triggerKey", sceneName),
                ("zoneEvents", L<ZoneEvent>(ZoneEvent<DepositAdventureInventoryEvent>("deposit", L<string>(), L<string>(), L("battle.won"), 0))));
            t.Encounter = Root("Slime", 30, 0);
            t.Encounter.AddComponent<Collider>();
            // One enemy at minimum and maximum, chosen from a list holding only the Slime; combat,
            // canvas, XP, loot and level-up prefabs all come from Prefabs.
            Add<EncounterObject>(t.Encounter, ("unitCountMinimum", 1), ("unitCountMaximum", 1), ("possibleEnemies", L(a.Slime)), ("MobDifficulty", a.MobDifficulty),
                ("combatPrefab", p.CombatPrefab), ("combatCanvasPrefab", p.CombatCanvas), ("startingSynergy", (Synergy)1), ("xpUIPrefab", p.XPUI),
                ("lootUIPrefab", p.CollectionNodeUI), ("levelUpUIPrefab", p.LevelUpUI), ("postDeathEvents", afterBattle));

            t.ZoneEvents = Root("ZoneEvents", 0, -100);
            // runOnStart is set on these events, and they share the same sceneName trigger key as
            // the after-battle handler.
            Add<GameEventHandler>(t.ZoneEvents, ("triggerKey", sceneName), ("runOnStart", true), ("zoneEvents", L<ZoneEvent>(
                ZoneEvent<CharacterUnlockEvent>("mageJoins", L("default"), L("mage.joined"), L("mage.joined"), 2, ("partyMember", a.MageMember)),
                ZoneEvent<CutsceneOnZoneEvent>("intro", L("default"), L("intro.seen"), L("intro.seen"), 1, ("cutscene", a.Intro), ("cutscenePrefab", p.DialogUI)),
                ZoneEvent<SetWorldLevelEvent>("worldLevel", L("default"), L("world.set"), L("world.set"), 0, ("worldLevel", 1)))));

            t.Respawner = Root("BushRespawner", -5, 5);
            // Spawns the bush prefab with a 30 second respawn time, waitTillDestroyed and
            // spawnOnAwake both set.
            Add<SimpleRespawner>(t.Respawner, ("prefab", p.Bush), ("respawnTime", 30f), ("waitTillDestroyed", true), ("spawnOnAwake", true));
            t.DayNight = Root("DayNight", 0, -100);
            // Day and Night are children of this root, so they stay inactive until the root is
            // activated.
            Add<DayNightObjects>(t.DayNight, ("DayParent", Obj("Day", t.DayNight.transform)), ("NightParent", Obj("Night", t.DayNight.transform)));

            t.Hud = Root("HUD", 0, -100);
            Add<DateTimeElement>(t.Hud, ("hourField", MakeText(t.Hud.transform, "Hour")), ("dmyField", MakeText(t.Hud.transform, "Date")));
            Add<Pause>(t.Hud, ("pauseUIPrefab", p.PauseMenu), ("levelSelectUIPrefab", p.LevelSelectUI));

            // Activation comes last so every component's fields are in place before its Awake
            // runs; roots wake in the order Root added them, starting with Localizer and then
            // SerializationManager.
            foreach (GameObject root in t.Roots)
            {
                root.SetActive(true);
            }
            return t;
        }
    }
}
