namespace Services.Rewards
{
    /// <summary>
    /// Where a reward is drawn; each place has its own view for a reward.
    /// </summary>
    public enum PositionUsed
    {
        LadderTable,
        LadderCompleted
    }
}
