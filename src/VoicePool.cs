/*
 * Buffers outgoing PCM bytes until at least 3200 are held, then drains them as one numbered chunk.
 * For example, draining 3300 bytes at the start gives Seq 0 and Offset 0, and the next chunk gets
 * Seq 1 and Offset 3300. testData fills separately, is never drained and is cleared only by Reset.
 */
using System.Collections.Generic;

public class VoicePool
{

    public class VoicePoolData
    {

        public byte[] Data { set; get; }
        public int Seq { set; get; }

        public long Offset { set; get; }

    }

    static long SIZE_POOL = 3200;

    protected int seq;

    protected long offset;

    protected List<byte> data = new List<byte>();

    protected List<byte> testData = new List<byte>();

    public bool IsCanSend()
    {
        return data.Count >= SIZE_POOL;
    }

    /// <summary>
    /// Drains whatever is buffered even when IsCanSend is false, so an empty chunk is possible.
    /// </summary>
    public VoicePoolData GetVoicePoolData()
    {
        VoicePoolData result = new VoicePoolData();
        result.Data = this.data.ToArray();
        result.Seq = this.seq;
        result.Offset = this.offset;
        seq++;
        offset += result.Data.Length;
        data.Clear();
        return result;
    }

    public void AddData(byte[] newData)
    {
        data.AddRange(newData);
    }

    public List<byte> GetTestData()
    {
        return testData;
    }

    public void AddTestData(byte[] newData)
    {
        testData.AddRange(newData);
    }

    public void Reset()
    {
        testData.Clear();
        data.Clear();
        seq = 0;
        offset = 0;
    }
}
