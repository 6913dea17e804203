namespace Zentenex.Architecture.Interfaces
{
    /// <summary>
    /// Takes the actions an animator raises when it reaches a state.
    /// </summary>
    public interface IHaveActions
    {
        void AnimatorPostAction(string state);
    }
}
