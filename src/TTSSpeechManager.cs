/// <summary>
/// TTSSpeech manager.
/// </summary>
public class TTSSpeechManager
{
	private static TTSSpeechManager mInstance;

	private TTSSpeechManager()
	{
	}

	/// <summary>
	/// Gets the singleton class instance.
	/// </summary>
	public static TTSSpeechManager GetInstance()
	{
		if (mInstance == null)
		{
			lock (typeof(TTSSpeechManager))
			{
				if (mInstance == null)
				{
					mInstance = new TTSSpeechManager();
				}
			}
		}
		return mInstance;
	}

	/// <summary>
	/// Always returns null. Message selection is done by TTSSpeechCacheManager.GetSAMsg.
	/// </summary>
	public SAMsg getSAMsg()
	{
		return null;
	}

}
