namespace CombatSystem.Units
{
    /// <summary>
    /// What decides a unit's turn (player menu or enemy logic). Its turn ends through <see cref="UnitTurnTakingInterface.EndTurn(int)"/>.
    /// </summary>
    public interface IUnitTurnLogic
    {
        /// <summary>
        /// Begins deciding this unit's turn. The turn ends later through EndTurn.
        /// </summary>
        void StartTurn();
    }
}
