namespace GameTableCore.MergeInputsStrategy {
    /// <summary>
    /// Strategy that folds the frame's inputs (server data, player drops, test inputs) into the
    /// table system's card places.
    /// </summary>
    internal interface IInputsMerger {
        void MergeData();

        void ResetData();
    }
}
