namespace RenreRia.GlobalCommon
{
	// a UI widget identified by a string;
	public interface ITallenorUIStringIdentifier
	{
		string StringIdentifier
		{
			get;
		}
	}
}
