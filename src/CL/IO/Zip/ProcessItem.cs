namespace CL.IO.Zip
{
using System.Collections.Generic;

/// <summary>
/// The counts are doubles, so HadHandleCount / NeedHandleCount gives a fraction without a cast. A
/// zero NeedHandleCount yields infinity or NaN instead of throwing.
/// </summary>
internal class ProcessItem
{
	public ProcessItem(double NeedHandleCount)
	{
		this.NeedHandleCount = NeedHandleCount;
		HandledFiles = new List<string>();
	}

	public double NeedHandleCount { get; set; }
	public double HadHandleCount { get; set; }

	public List<string> HandledFiles { get; set; }
}

}
