namespace Extensions.Tasks.CoreBase
{
	/// <summary>
	/// Entry of the TaskManager work list: the slot that steps the routine and the routine's id.
	/// </summary>
	public class CorutineLink
	{
		public readonly int Index;
		public readonly int Id;

		public CorutineLink(int index, int id)
		{
			Index = index;
			Id = id;
		}
	}
}
