/*
 * Declares a three-member enumeration: Increment, Decrement and Current.
 */
namespace Data.Core
{
    public enum StepOperand
    {
        /// <summary>
        /// Implicitly 0; Decrement is 1 and Current is 2.
        /// </summary>
        Increment,
        Decrement,
        Current
    }
}
