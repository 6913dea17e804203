namespace Zentenex.Architecture.MVVM.Attributes
{
    /// <summary>
    /// One expected control of a view, as listed by GetBindData: what it is and whether it was
    /// found. Two entries with the same values are equal.
    /// </summary>
    public class BindAtributeInfo
    {
        public string Description;
        public bool IsFound;
        public bool IsRequired;

        public override bool Equals(object obj)
        {
            return obj is BindAtributeInfo other && other.Description == Description &&
                   other.IsFound == IsFound && other.IsRequired == IsRequired;
        }

        public override int GetHashCode()
        {
            return ((Description != null ? Description.GetHashCode() : 0) * 397 ^ IsFound.GetHashCode()) * 397 ^
                   IsRequired.GetHashCode();
        }
    }
}
