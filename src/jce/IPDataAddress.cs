/*
 * Describes one address as an ip string under tag 0 and a port under tag 1. Both are required on
 * read, and both are written, read and displayed in that order.
 */
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class IPDataAddress : JceStruct 
    {
        public IPDataAddress()
        {
        }

        string _ip = string.Empty;
        public string ip
        {
            get
            {
                return _ip;
            }
            set
            {
                _ip = value;
            }
        }

        /// <summary>
        /// The port is a signed 16-bit value covering -32768 to 32767. A port such as 50000 only
        /// fits as its wrapped value, 50000 - 65536 = -15536.
        /// </summary>
        short _port = 0;
        public short port
        {
            get
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(ip, 0);
            _os.Write(port, 1);
        }

        public override void ReadFrom(JceInputStream _is)
        {
            ip = _is.Read(ip, 0, true);
            port = _is.Read(port, 1, true);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(ip, "ip");
            _ds.Display(port, "port");
        }
    }
}
