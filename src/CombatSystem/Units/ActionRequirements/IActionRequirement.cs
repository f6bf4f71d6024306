namespace CombatSystem.Units.ActionRequirements
{
    /// <summary>
    /// A cost or condition an action needs before a unit can use it.
    /// </summary>
    public interface IActionRequirement
    {
    }
}
