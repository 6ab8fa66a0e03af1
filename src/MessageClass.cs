/*
 * Defines the data carriers of the robot SDK. MessageClass holds one received message: its
 * identity fields are set once by the constructor and cannot be changed afterwards, while Cancel
 * and Objs stay writable for whoever handles the message. The user and cluster records also
 * inherit Dictionary keyed by uint of their own type, so one instance carries its own details and
 * a table of further entries. PlugClass describes a plugin and is binary-serializable; its client,
 * status and domain fields are NonSerialized, so after deserialization they come back null and
 * Status comes back as 停止, its zero value.
 */
using QQRobot.SDK;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace QQRobot.SDK
{
/// <summary>
/// 单条消息
/// </summary>
public class MessageClass
{
    /// <summary>
    /// 单条消息
    /// </summary>
    /// <param name="e">事件</param>
    /// <param name="clusternum">群组ID</param>
    /// <param name="qunnid">群号码</param>
    /// <param name="clustername">群名称</param>
    /// <param name="sender">发送人QQ</param>
    /// <param name="nick">发送人昵称</param>
    /// <param name="message">发收消息体</param>
    /// <param name="robotqq">机器人QQ号码</param>
    /// <param name="sendtime">发送时间</param>
    public MessageClass(QQRobotEvent e, uint clusternum, uint qunnid, string clustername, uint sender, string nick,string message,uint robotqq,int sendtime)
    {
        // Every property here is assigned through its private setter, so once the constructor
        // returns only Cancel and Objs can be changed from outside.
        this.Event = e;
        this.ClusterNum = clusternum;
        this.ClusterName = clustername;
        this.Qunnid = qunnid;
        this.Sender = sender;
        this.Nick = nick;
        this.Message = message;
        this.RobotQQ = robotqq;
        this.SendTime = sendtime;
    }
    private QQRobotEvent _event;
    public QQRobotEvent Event { get { return _event; } private set { _event = value; } }

    private uint _clusternum;

    public uint ClusterNum { get { return _clusternum; } private set { _clusternum = value; } }

    private uint _qunnid;

    public uint Qunnid { get { return _qunnid; } private set { _qunnid = value; } }

    private uint _sender;

    public uint Sender { get { return _sender; } private set { _sender = value; } }

    private string _message;

    public string Message { get { return _message; } private set { _message = value; } }

    private string _nick;

    public string Nick { get { return _nick; } private set { _nick = value; } }

    private uint _robotqq;

    public uint RobotQQ { get { return _robotqq; } private set { _robotqq = value; } }

    private int _sendtime;

    public int SendTime { get { return _sendtime; } private set { _sendtime = value; } }

    private string _clustername;

    public string ClusterName { get { return _clustername; } private set { _clustername = value; } }

    private bool _cancel;

    /// <summary>
    /// Cancel and Objs have public setters, unlike the rest, and nothing in this class reads them.
    /// </summary>
    public bool Cancel { get { return _cancel; } set { _cancel = value; } }

    private List<object> _objs;

    /// <summary>
    /// The constructor does not set Objs, so it stays null until a caller assigns a list.
    /// </summary>
    public List<object> Objs { get { return _objs; } set { _objs = value; } }

}
/// <summary>
/// Because it inherits Dictionary&lt;uint, Sdk_QQUserInfo&gt;, an instance is at once a single user
/// (QQNumber, Nick) and a map from uint to other user entries. The parameterless constructor gives
/// number 0 and an empty nick, which suits using the instance only as a collection.
/// </summary>
public class Sdk_QQUserInfo:Dictionary<uint, Sdk_QQUserInfo>
{
    private uint qqnumber = 0;
    private string nick = string.Empty;
    public Sdk_QQUserInfo()
    {

    }
    public Sdk_QQUserInfo(uint num, string n)
    {
        qqnumber = num;
        nick = n;
    }
    public uint QQNumber { get { return qqnumber; } }
    public string Nick { get { return nick; } }
}
/// <summary>
/// Follows the same pattern as Sdk_QQUserInfo: one cluster's details plus a map from uint to other
/// cluster entries.
/// </summary>
public class Sdk_ClusterInfo:Dictionary<uint, Sdk_ClusterInfo>
{
    private uint clusternum;
    private string clustername = string.Empty;
    private uint creator;
    private string notice = string.Empty;
    private string description = string.Empty;
    /// <summary>
    /// Member starts as an empty Sdk_QQUserInfo, so Member.Count is 0 on a default-built cluster;
    /// the six-argument constructor replaces it with whatever it is given, including null.
    /// </summary>
    private Sdk_QQUserInfo member = new Sdk_QQUserInfo();

    public Sdk_ClusterInfo()
    {

    }
    public Sdk_ClusterInfo(uint num, string name, uint c, string no, string de, Sdk_QQUserInfo mem)
    {
        clusternum = num;
        clustername = name;
        creator = c;
        notice = no;
        description = de;
        member = mem;

    }
    public uint ClusterNum { get { return clusternum; } }
    public string ClusterName { get { return clustername; } }
    public uint Creator { get { return creator; } }
    public string Notice { get { return notice; } }
    public string Description { get { return description; } }
    public Sdk_QQUserInfo Member { get { return member; } }

}
[Serializable()]
public class PlugClass
{
    /// <summary>
    /// 运行状态
    /// </summary>
    public enum RunningStatus { 停止 = 0, 运行中 = 1 }

    /// <summary>
    /// 名称
    /// </summary>
	private string _name = "";
    /// <summary>
    /// 密钥
    /// </summary>
    private string _plugKey = "";
    /// <summary>
    /// 外部通信名称
    /// </summary>
	private string _plugExternalName = "";
    /// <summary>
    /// 版本号
    /// </summary>
    private Version _version = new Version();
    /// <summary>
    /// 作者
    /// </summary>
    private string _author = "";
    /// <summary>
    /// 信息备注
    /// </summary>
    private object _tag = null;

    public string Name
    {
        get { return _name; }
    }

    /// <summary>
    /// The getter checks the length again, so a key that never went through the setter is caught
    /// when it is read. The default empty string and any key the constructor stored with fewer than
    /// three characters, e.g. "ab", make this getter throw. "abc" passes.
    /// </summary>
    public string PlugKey
    {
        get
        {
            
            if (_plugKey.Length < 3) {
                throw new Exception("密钥长度不足3位。插件启动失败！");
            }
            return _plugKey;
        }
        set
        {
            if (value.Length < 3)
            {
                throw new Exception("密钥长度不足3位。");
            }
            _plugKey = value;
        }
    }
    /// <summary>
    /// Only the setter checks the length. A value of fewer than three characters that the
    /// constructor stores is returned as it is.
    /// </summary>
    public string PlugExternalName
    {
        get { return _plugExternalName; }
        set
        {
            if (value.Length < 3)
            {
                throw new Exception("外部通信名称长度不能小于三位！");
            }
            _plugExternalName = value;
        }
    }
    public Version Version
    {
        get { return _version; }
    }

    public string Author
    {
        get { return _author; }
    }

    public object Tag
    {
        get { return _tag; }
    }
    private Byte[] fileData;

    public Byte[] FileData
    {
        get { return fileData; }
        set { fileData = value; }
    }

    /// <summary>
    /// default(Version) is null, so SdkVersion stays null until it is set, unlike _version, which
    /// starts as new Version() (0.0).
    /// </summary>
    private Version sdkVersion = default(Version);

    public Version SdkVersion
    {
        get { return sdkVersion; }
        set { sdkVersion = value; }
    }

    [NonSerialized()]
    private ClientSdk client = null;

    public ClientSdk Client
    {
        get { return client; }
        set { client = value; }
    }
    [NonSerialized()]
    private PlugClass.RunningStatus status = PlugClass.RunningStatus.停止;
    public PlugClass.RunningStatus Status
    {
        get { return status; }
        set { status = value; }
    }
    [NonSerialized()]
    private System.AppDomain domain = null;
    public System.AppDomain Domain
    {
        get { return domain; }
        set { domain = value; }
    }

    private string _agreement;

    public string Agreement
    {
        get { return _agreement; }
        set { _agreement = value; }
    }

    private string _path;

    public string Path
    {
        get { return _path; }
        set { _path = value; }
    }

    public PlugClass()
    {

    }
    /// <summary>
    /// Writes the backing fields directly, so the three-character checks in the PlugKey and
    /// PlugExternalName setters are bypassed here. The string tag is stored in the object-typed
    /// Tag.
    /// </summary>
    public PlugClass(string name,Version version,string plugkey,string plugexternalname,string author,string tag,Version SDKVersion,Byte[] FileData)
    {
        this._name = name;
        this._version=version;
        this._author=author;
        this._tag=tag;
        this._plugKey=plugkey;
        this.FileData = FileData;
        this.SdkVersion = SDKVersion;
        this._plugExternalName = plugexternalname;
    }
}
/// <summary>
/// A marker attribute with no members. It may be applied several times to one class, and derived
/// classes inherit it.
/// </summary>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
[Serializable()]
public class BaseObject : Attribute
{
    public BaseObject()
    {
    }
}
}
