/*
 * Builds the combat prefabs in code: floating text, menus and buff icons first, then the player
 * and enemy unit prefabs, then (once the game assets exist) the item menu, the battle prefab with
 * spawn points and camera, the HUD canvas and the post-battle XP and level-up screens. Every
 * builder fills one shared Prefabs object, and later steps read fields that earlier steps set, so
 * MakeGame's call order is required. Units need the highlight zone, skill menu and turn particles.
 * The assets are made from the unit prefabs. The combat item menu needs the item element that
 * MakeUIPrefabs builds.
 */
using System.Collections.Generic;
using CombatSystem;
using CombatSystem.Units;
using CombatSystem.Units.EnemyLogic;
using CombatSystem.Units.PlayerLogic;
using CombatSystem.Units.UnitComponents;
using CombatSystem.UI;
using Inventory.UI;
using Library;
using Library.Art;
using Library.UI;
using NodeCanvas.BehaviourTrees;
using NodeCanvas.Framework;
using UnityEngine;
using UnityEngine.UI;

namespace Example
{
    public static partial class Builders
    {
        /// <summary>The combat-side prefabs that do not need the data assets: highlight, particles, floating text, menus.</summary>
        public static Prefabs MakeCombatUIPrefabs(Prefabs p = null)
        {
            // Reuses a caller's Prefabs object so combat UI can be added to an existing set; with
            // no argument a fresh one is made, and the same object is returned either way.
            p = p ?? new Prefabs();
            p.HighlightZone = Obj("HighlightZone");
            p.TurnParticles = Obj("TurnParticles");
            // The particle system sits on a child named Sparkles, so the turn-particles root
            // itself carries no component.
            Obj("Sparkles", p.TurnParticles.transform).AddComponent<ParticleSystem>();
            p.FloatingText = Obj("FloatingText");
            // Sets the serialized lifetime to one second on the floating-text prefab's Lifetime
            // component.
            Add<Lifetime>(p.FloatingText, ("lifetime", 1f));
            Transform f = p.FloatingText.transform;
            // One primary and four secondary text children, each made by MakeText, so each also
            // carries a Localize component.
            Add<FloatingCombatText>(p.FloatingText, ("primaryText", MakeText(f, "Primary")), ("secondaryText1", MakeText(f, "S1")),
                ("secondaryText2", MakeText(f, "S2")), ("secondaryText3", MakeText(f, "S3")), ("secondaryText4", MakeText(f, "S4")));
            p.CombatMenu = Obj("CombatMenu");
            Transform m = p.CombatMenu.transform;
            Add<PlayerCombatUI>(p.CombatMenu, ("attackButton", MakeButton(m, "Attack")), ("skillsButton", MakeButton(m, "Skills")),
                ("itemsButton", MakeButton(m, "Items")), ("runButton", MakeButton(m, "Run")));
            p.SkillButton = Obj("SkillButton");
            Add<PlayerSkillUIElement>(p.SkillButton, ("nameField", MakeText(p.SkillButton.transform, "Name")), ("costField", MakeText(p.SkillButton.transform, "Cost")),
                ("button", MakeButton(p.SkillButton.transform)));
            p.SkillMenu = Obj("SkillMenu");
            // The skill menu takes the skill button prefab built just above, so SkillButton must
            // be set first; skills go under a Skills child.
            Add<PlayerSkillUI>(p.SkillMenu, ("skillButtonPrefab", p.SkillButton), ("elementParent", Obj("Skills", p.SkillMenu.transform).transform));
            // Buff icons are a bare Image with a hover handler; both unit status panels in
            // MakeCombatPrefabs reference this prefab, so it must exist before that runs.
            p.BuffIcon = Obj("BuffIcon");
            p.BuffIcon.AddComponent<Image>();
            p.BuffIcon.AddComponent<OnHoverGeneric>();
            return p;
        }

        /// <summary>A combat unit: every component Character.ApplyToUnit and the turn logic use, a collider to be clicked, a coloured model.</summary>
        static GameObject MakeUnit(string name, Prefabs p)
        {
            GameObject go = Obj(name);
            // None of these components gets field values here; only the turn particles and the
            // model colour are configured in this method.
            go.AddComponent<UnitTurnTakingInterface>();
            go.AddComponent<StatsComponent>();
            go.AddComponent<HealthComponent>();
            go.AddComponent<ManaComponent>();
            go.AddComponent<CharacterComponent>();
            go.AddComponent<TeamComponent>();
            go.AddComponent<AttackFactoryComponent>();
            go.AddComponent<ReceiveAttackComponent>();
            go.AddComponent<HealFactoryComponent>();
            go.AddComponent<ReceiveHealComponent>();
            go.AddComponent<StatBuffFactoryComponent>();
            go.AddComponent<BuffManager>();
            go.AddComponent<ModelComponent>();
            // A 1×2×1 box, twice as tall as it is wide, gives the unit something a click can hit.
            go.AddComponent<Collider>().size = new Vector3(1, 2, 1);
            // Reads p.TurnParticles, so MakeCombatUIPrefabs must have run before any unit is made.
            Add<CharacterTurnIndicatorParticles>(go, ("particlePrefab", p.TurnParticles));
            GameObject model = Obj("Model", go.transform);
            model.AddComponent<Renderer>();
            // The Model child holds the renderer and colour flasher; base and flash colour both
            // start white, with a one-second interpolation timer.
            Add<MaterialColorWithFlash>(model, ("color", Color.white), ("flashColor", Color.white), ("interpolateTimer", 1f));
            return go;
        }

        /// <summary>The combat item menu (CombatItemUI) for the player's Items action.</summary>
        static GameObject MakeCombatItemMenu(Prefabs p, GameAssets a)
        {
            GameObject go = Obj("CombatItemMenu");
            // Uses p.ItemElement, which MakeUIPrefabs sets, and a.ReqConsumable, so it can only
            // run after both exist; the menu gets its own item detail panel.
            Add<CombatItemUI>(go, ("ingredientElementParent", Obj("Items", go.transform).transform), ("ingredientListElementPrefab", p.ItemElement),
                ("ConsumableRequirement", a.ReqConsumable), ("detailUI", MakeItemDetail(go.transform, a)));
            return go;
        }

        /// <summary>The player and enemy unit prefabs (needed before the characters are made).</summary>
        public static void MakeUnitPrefabs(Prefabs p)
        {
            // Both units share MakeUnit's base; the player then gets targeting, menu actions and
            // player death handling, and the enemy gets a blackboard and behaviour tree owner for
            // its logic.
            p.PlayerUnit = MakeUnit("PlayerUnit", p);
            p.PlayerUnit.AddComponent<PlayerDeathComponent>();
            Add<PlayerTargetting>(p.PlayerUnit, ("highlightZonePrefab", p.HighlightZone));
            Add<CreateSkillMenuAction>(p.PlayerUnit, ("skillMenuPrefab", p.SkillMenu));
            // Added without its item menu prefab: MakeCombatPrefabs fills that field once the
            // combat item menu exists.
            p.PlayerUnit.AddComponent<CreateItemMenuAction>();
            // Added bare so the component is on the prefab from the start; its fields are set
            // later in MakeCombatPrefabs.
            p.PlayerUnit.AddComponent<CreateMenuOnPlayerTurn>();
            p.EnemyUnit = MakeUnit("EnemyUnit", p);
            p.EnemyUnit.AddComponent<DeathComponent>();
            p.EnemyUnit.AddComponent<Blackboard>();
            p.EnemyUnit.AddComponent<BehaviourTreeOwner>();
            p.EnemyUnit.AddComponent<EnemyBehaviourTreeLogic>();
        }

        /// <summary>Joins the player unit's menu to its actions (assets made after the unit prefab), and makes the combat prefab and canvas.</summary>
        public static void MakeCombatPrefabs(Prefabs p, GameAssets a)
        {
            p.CombatItemMenu = MakeCombatItemMenu(p, a);
            // Sets the field on the CreateItemMenuAction already added in MakeUnitPrefabs rather
            // than adding a new one.
            Set(p.PlayerUnit.GetComponent<CreateItemMenuAction>(), "itemMenuPrefab", p.CombatItemMenu);
            // Add finds the CreateMenuOnPlayerTurn already on the prefab and only sets its fields,
            // so the unit keeps a single one. Attack and run come from the assets, while skills
            // and items use the unit's own menu actions.
            Add<CreateMenuOnPlayerTurn>(p.PlayerUnit, ("menuPrefab", p.CombatMenu), ("attackAction", a.Attack), ("skillAction", p.PlayerUnit.GetComponent<CreateSkillMenuAction>()),
                ("itemAction", p.PlayerUnit.GetComponent<CreateItemMenuAction>()), ("runAction", a.Flee));

            // Combat prefab: turn order, spawn points, combat camera, synergy display
            p.CombatPrefab = Obj("Combat");
            Transform c = p.CombatPrefab.transform;
            var playerSpawns = new List<Transform>();
            var enemySpawns = new List<Transform>();
            // Three spawn pairs stacked 3 units apart: i = 0, 1, 2 puts players at x −4 and
            // enemies at x 4, both at y 0, 3 and 6.
            for (int i = 0; i < 3; i++)
            {
                GameObject ps = Obj("PlayerSpawn" + i, c);
                ps.transform.localPosition = new Vector3(-4, i * 3, 0);
                playerSpawns.Add(ps.transform);
                GameObject es = Obj("EnemySpawn" + i, c);
                es.transform.localPosition = new Vector3(4, i * 3, 0);
                enemySpawns.Add(es.transform);
            }
            GameObject cam = Obj("CombatCamera", c);
            // The camera sits 10 units back on z from the spawn plane at z 0.
            cam.transform.localPosition = new Vector3(0, 0, -10);
            cam.AddComponent<Camera>();
            cam.AddComponent<CombatCamera>();
            // The spawn lists are passed in index order, so spawn 0 is the lowest point.
            Add<TurnOrderHandler>(p.CombatPrefab, ("playerSpawnPositions", playerSpawns), ("enemySpawnPositions", enemySpawns));
            var synergy = new List<PlayerSynergyUIElement>();
            for (int i = 0; i < 4; i++)
            {
                GameObject e = Obj("Synergy" + i, c);
                // 1 << i gives 1, 2, 4 and 8, so each of the four elements takes one single-bit
                // Synergy value.
                synergy.Add(Add<PlayerSynergyUIElement>(e, ("synergy", (Synergy)(1 << i)), ("activeColor", Color.white), ("inactiveColor", Color.black), ("icon", MakeImage(e.transform))));
            }
            Add<PlayerSynergyUI>(p.CombatPrefab, ("elements", synergy));

            // Combat canvas: HUD with unit status, turn order faces, floating text maker
            p.ExpandedUnitStatus = MakeMenu("ExpandedUnitStatus");
            // ExpandedUnitStatus is built before MakeUnitStatus runs, because every unit status
            // stores it as its expanded-view prefab.
            Transform x = p.ExpandedUnitStatus.transform;
            Add<ExpandedUnitCombatStatusUI>(p.ExpandedUnitStatus, ("nameField", MakeText(x, "Name")), ("totalHealth", MakeText(x, "Hp")), ("totalMana", MakeText(x, "Mp")),
                ("totalAtk", MakeText(x, "Atk")), ("totalDef", MakeText(x, "Def")), ("totalSpd", MakeText(x, "Spd")), ("buffHealth", MakeText(x, "BuffHp")),
                ("buffMana", MakeText(x, "BuffMp")), ("buffAtk", MakeText(x, "BuffAtk")), ("buffDef", MakeText(x, "BuffDef")), ("buffSpd", MakeText(x, "BuffSpd")),
                ("buffIconParent", Obj("Buffs", x).transform), ("buffIconPrefab", p.BuffIcon), ("detailHeaderField", MakeText(x, "DetailHeader")),
                ("detailDetailField", MakeText(x, "DetailText")));
            p.UnitStatus = Obj("UnitStatus");
            // MakeUnitStatus is used twice: on this prefab root and on the canvas's Inspect child,
            // whose component becomes the HUD's inspect panel.
            MakeUnitStatus(p.UnitStatus, p);
            p.CombatCanvas = Obj("CombatCanvas");
            Transform h = p.CombatCanvas.transform;
            GameObject inspect = Obj("Inspect", h);
            var faces = new List<TurnOrderFaceIcon>();
            // Five turn-order face icons, each with an image child.
            for (int i = 0; i < 5; i++)
            {
                GameObject e = Obj("Face" + i, h);
                faces.Add(Add<TurnOrderFaceIcon>(e, ("faceIcon", MakeImage(e.transform))));
            }
            // Frontline and backline are empty parents, handed to the HUD together with the unit
            // status prefab.
            Add<CombatCanvasHUD>(p.CombatCanvas, ("UnitCombatStatusPrefab", p.UnitStatus), ("frontlineParent", Obj("Frontline", h).transform),
                ("backlineParent", Obj("Backline", h).transform), ("inspectUI", MakeUnitStatus(inspect, p)));
            Add<TurnOrderUI>(p.CombatCanvas, ("faceIcons", faces));
            Add<FloatingCombatTextMaker>(p.CombatCanvas, ("prefab", p.FloatingText));

            // After the battle: XP, level-ups (loot uses the CollectionNodeUI prefab)
            p.XPUI = MakeMenu("XPUI");
            // Three XP rows, Member0 to Member2, each with a face, level text, XP bar and level-up
            // text.
            var xpElements = new List<XPUIElement>();
            for (int i = 0; i < 3; i++)
            {
                GameObject e = Obj("Member" + i, p.XPUI.transform);
                xpElements.Add(Add<XPUIElement>(e, ("faceIcon", MakeImage(e.transform, "Face")), ("levelText", MakeText(e.transform, "Level")),
                    ("xpBar", MakeImage(e.transform, "Xp")), ("levelUpText", MakeText(e.transform, "LevelUp"))));
            }
            Add<XPUI>(p.XPUI, ("elements", xpElements));
            p.LevelUpUI = MakeMenu("LevelUpUI");
            // Local helper: each call adds a named child under LevelUpUI with a LevelUpElement
            // whose timeToComplete is 0.5 and which has value and difference texts.
            LevelUpElement Stat(string name)
            {
                GameObject e = Obj(name, p.LevelUpUI.transform);
                return Add<LevelUpElement>(e, ("timeToComplete", 0.5f), ("statValueField", MakeText(e.transform, "Value")), ("differenceField", MakeText(e.transform, "Difference")));
            }
            // Six stat rows, created in argument order: Level, Hp, Mp, Atk, Def, Spd.
            Add<LevelUpUI>(p.LevelUpUI, ("levelElement", Stat("Level")), ("hpElement", Stat("Hp")), ("mpElement", Stat("Mp")), ("atkElement", Stat("Atk")),
                ("defElement", Stat("Def")), ("speedElement", Stat("Spd")));
        }

        /// <summary>
        /// Builds a unit status panel on go: an Art child holds a horizontal buff row, a face, an
        /// expand button and the health and mana bars with texts, and the UnitCombatStatusUI on go
        /// is returned. Needs p.BuffIcon and p.ExpandedUnitStatus set already.
        /// </summary>
        static UnitCombatStatusUI MakeUnitStatus(GameObject go, Prefabs p)
        {
            GameObject art = Obj("Art", go.transform);
            Transform t = art.transform;
            GameObject buffs = Obj("Buffs", t);
            buffs.AddComponent<HorizontalLayoutGroup>();
            return Add<UnitCombatStatusUI>(go, ("artChild", art), ("buffIconParent", buffs.transform), ("faceIcon", MakeImage(t, "Face")),
                ("buffIconPrefab", p.BuffIcon), ("expandedUIPrefab", p.ExpandedUnitStatus), ("expansionButton", MakeButton(t, "Expand")),
                ("healthBar", MakeImage(t, "HpBar")), ("healthText", MakeText(t, "Hp")), ("manaBar", MakeImage(t, "MpBar")), ("manaText", MakeText(t, "Mp")));
        }

        /// <summary>All prefabs and assets, in the order they need each other.</summary>
        public static (GameAssets assets, Prefabs prefabs) MakeGame()
        {
            // Each step reads prefabs the earlier ones set. Unit prefabs need the combat UI
            // prefabs, the assets are made from the unit prefabs, the UI prefabs need the assets,
            // and the combat prefabs need both the assets and the item element from MakeUIPrefabs.
            Prefabs p = MakeCombatUIPrefabs();
            MakeUnitPrefabs(p);
            GameAssets a = MakeAssets(p.PlayerUnit, p.EnemyUnit);
            MakeUIPrefabs(p, a);
            MakeCombatPrefabs(p, a);
            // The bush prefab is just a collider; the town's respawner spawns it.
            p.Bush = Obj("Bush");
            p.Bush.AddComponent<Collider>();
            return (a, p);
        }
    }
}
