/*
 * Byte buffer with a sequence counter and a running offset. Subclasses decide through IsCanSend
 * when the data may go out, and Reset clears the data and zeroes both counters.
 */
using System.Collections.Generic;
namespace ASR
{
abstract public class AbstractDataPool {
	protected int seq;

	protected long offset;

	protected List<byte> data = new List<byte>();

	protected AbstractDataPool() {}

	abstract public bool IsCanSend();

	public byte[] getData() {
		return data.ToArray();
	}

	public void clearData() {
		data.Clear();
	}

	public void AddData(byte[] newData){
		data.AddRange(newData);
	}

	public int getSeq() {
		return seq;
	}

	public void pullSeq() {
		seq++;
	}

	public long getOffset() {
		return offset;
	}

	public void addOffset(long offset) {
		this.offset += offset;
	}

	public void Reset() {
		data.Clear();
		seq = 0;
		offset = 0;
	}

}
}
