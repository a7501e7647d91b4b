/*
 * Groups request-header fields: application and device identity, ticket, network, account names,
 * per-platform terminal blocks, client address, a request id and a map of extra byte lists.
 * WriteTo encodes the thirteen fields under tags 0 through 12, and ReadFrom decodes them under the
 * same tags in the same order. Tags 0 to 5 are required on read and tags 6 to 12 are optional, so
 * a stream lacking any of appId through aliasName cannot be decoded into this type. Display prints
 * every field with its property name as the label.
 */
using System.Collections.Generic;
using System.Text;
using Wup.Jce;

namespace jce
{
    public sealed class BusinessRequestHeader : JceStruct 
    {
        public BusinessRequestHeader()
        {
        }

        long _appId = 0;
        /// <summary>
        /// 应用appid
        /// </summary>
        public long appId
        {
            get
            {
                return _appId;
            }
            set
            {
                _appId = value;
            }
        }

        /// <summary>
        /// String fields start as empty strings rather than null, so they hold a value at every
        /// string tag unless a caller assigns null.
        /// </summary>
        string _deviceId = string.Empty;
        /// <summary>
        /// 设备id
        /// </summary>
        public string deviceId
        {
            get
            {
                return _deviceId;
            }
            set
            {
                _deviceId = value;
            }
        }

        /// <summary>
        /// Nested structs have no initializer and are null on a new instance. Because ticket and
        /// net are required on read, a successfully decoded header always has them filled from the
        /// stream.
        /// </summary>
        public Ticket ticket { get; set; }

        /// <summary>
        /// 需要的网络类型
        /// </summary>
        public Net net { get; set; }

        string _account = string.Empty;
        public string account
        {
            get
            {
                return _account;
            }
            set
            {
                _account = value;
            }
        }

        string _aliasName = string.Empty;
        public string aliasName
        {
            get
            {
                return _aliasName;
            }
            set
            {
                _aliasName = value;
            }
        }

        /// <summary>
        /// Android终端数据
        /// </summary>
        public AndroidTerminal androidTerminal { get; set; }

        /// <summary>
        /// 预留客户端额外TerminalInfo配置
        /// </summary>
        public TerminalExtra terminalExtra { get; set; }

        /// <summary>
        /// Both platform blocks, iosTerminal and androidTerminal, are optional tags. ReadFrom
        /// leaves either one untouched when its tag is absent.
        /// </summary>
        public IOSTerminal iosTerminal { get; set; }

        public ApaQua apaQua { get; set; }

        string _clientIP = string.Empty;
        public string clientIP
        {
            get
            {
                return _clientIP;
            }
            set
            {
                _clientIP = value;
            }
        }

        /// <summary>
        /// Defaults to 0. A decode without tag 11 keeps the value held before ReadFrom, which is 0
        /// only on a new instance.
        /// </summary>
        int _requestId = 0;
        public int requestId
        {
            get
            {
                return _requestId;
            }
            set
            {
                _requestId = value;
            }
        }

        /// <summary>
        /// 客户端请求扩展信息
        /// </summary>
        public Dictionary<string, List<byte>> clientReqHeadExternalList { get; set; }

        /// <summary>
        /// Fields are written in ascending tag order, matching ReadFrom. A field added later needs
        /// a fresh tag, 13, and an optional read so that streams without it still decode.
        /// </summary>
        public override void WriteTo(JceOutputStream _os)
        {
            _os.Write(appId, 0);
            _os.Write(deviceId, 1);
            _os.Write(ticket, 2);
            _os.Write(net, 3);
            _os.Write(account, 4);
            _os.Write(aliasName, 5);
            _os.Write(androidTerminal, 6);
            _os.Write(terminalExtra, 7);
            _os.Write(iosTerminal, 8);
            _os.Write(apaQua, 9);
            _os.Write(clientIP, 10);
            _os.Write(requestId, 11);
            _os.Write(clientReqHeadExternalList, 12);
        }

        /// <summary>
        /// Tags 0 through 5 pass true and must be present. Tags 6 through 12 pass false, and an
        /// absent one leaves its property as it was, so ReadFrom on a reused instance can carry an
        /// old terminal block or clientIP over into the new header.
        /// </summary>
        public override void ReadFrom(JceInputStream _is)
        {
            appId = _is.Read(appId, 0, true);
            deviceId = _is.Read(deviceId, 1, true);
            ticket = (Ticket)_is.Read(ticket, 2, true);
            net = (Net)_is.Read(net, 3, true);
            account = _is.Read(account, 4, true);
            aliasName = _is.Read(aliasName, 5, true);
            androidTerminal = (AndroidTerminal)_is.Read(androidTerminal, 6, false);
            terminalExtra = (TerminalExtra)_is.Read(terminalExtra, 7, false);
            iosTerminal = (IOSTerminal)_is.Read(iosTerminal, 8, false);
            apaQua = (ApaQua)_is.Read(apaQua, 9, false);
            clientIP = _is.Read(clientIP, 10, false);
            requestId = _is.Read(requestId, 11, false);
            clientReqHeadExternalList = (Dictionary<string, List<byte>>)_is.Read(clientReqHeadExternalList, 12, false);
        }

        public override void Display(StringBuilder _os, int _level)
        {
            JceDisplayer _ds = new JceDisplayer(_os, _level);
            _ds.Display(appId, "appId");
            _ds.Display(deviceId, "deviceId");
            _ds.Display(ticket, "ticket");
            _ds.Display(net, "net");
            _ds.Display(account, "account");
            _ds.Display(aliasName, "aliasName");
            _ds.Display(androidTerminal, "androidTerminal");
            _ds.Display(terminalExtra, "terminalExtra");
            _ds.Display(iosTerminal, "iosTerminal");
            _ds.Display(apaQua, "apaQua");
            _ds.Display(clientIP, "clientIP");
            _ds.Display(requestId, "requestId");
            _ds.Display(clientReqHeadExternalList, "clientReqHeadExternalList");
        }
    }
}
