/*
 * Defines the abstract base a plugin derives from to talk to a host robot application. The host
 * wires in two callbacks through RegApiEvent and RegGetValueEvent. Each robot command below packs
 * a QQRobotApi operation code and up to two untyped arguments into one Event_DoApi call, then
 * casts the object result back where a value is expected. Inbound traffic runs the other way: the
 * host calls OnEvent with a MessageClass, and its Event field picks which RobotEventHandler event
 * fires. Until a handler is registered, void commands do nothing and value-returning ones give
 * null, false, -9 or a fixed error string; Dispose drops the handlers and then calls OnClosePlug.
 */
using System;

#pragma warning disable CS0108 // “XX”隐藏继承的成员“XXX”。如果是有意隐藏，请使用关键字 new。
#pragma warning disable CS1591 // 缺少对公共可见类型或成员“XXXX”的 XML 注释

namespace QQRobot.SDK
{
    /// <summary>
    /// A subclass fills in the abstract metadata and lifecycle members; the host holds an instance,
    /// registers its callbacks on it and feeds it events through OnEvent.
    /// </summary>
    public abstract class ClientSdk
    {

        /// <summary>
        /// Single gateway for every command: Api selects the operation, Id usually carries the
        /// target number (uint or string, depending on the overload) and Message the text or a
        /// second argument; the returned object is whatever the host produces for that operation,
        /// and the caller methods cast it.
        /// </summary>
        public delegate object DoApi(QQRobotApi Api, object Id, object Message);
        /// <summary>
        /// Stays null until RegApiEvent runs; every command method tests it before calling, which
        /// is what turns commands into no-ops before registration and after Dispose.
        /// </summary>
        public event DoApi Event_DoApi;

        /// <summary>
        /// Host-side value lookup that takes a QQRobotValue name and returns an untyped value.
        /// </summary>
        public delegate object GetValue(QQRobotValue Name);
        /// <summary>
        /// Set only through RegGetValueEvent and read only by the indexer.
        /// </summary>
        public event GetValue Event_GetValue;

        /// <summary>
        /// Inbound notifications, raised only from OnEvent; each subscriber receives the same
        /// MessageClass instance the host passed in.
        /// </summary>
        public event RobotEventHandler ReceiveAddFriends;
        public event RobotEventHandler ReceiveClusterIM;
        public event RobotEventHandler ReceiveNormalIM;
        public event RobotEventHandler ReceiveTempSession;
        public event RobotEventHandler ReceiveVibration;
        public event RobotEventHandler ReceiveSignatureChanged;
        public event RobotEventHandler ReceiveFriendChangeStatus;
        public event RobotEventHandler ReceiveInputState;
        public event RobotEventHandler LoginSucceed;
        public event RobotEventHandler AddClusterSucceed;
        public event RobotEventHandler ReceiveNewMemberAdd;
        public event RobotEventHandler ReceiveTempClusterIM;
        public event RobotEventHandler ReceiveKickOut;
        public event RobotEventHandler RemovedFromCluster;
        public event RobotEventHandler MemberCardChanged;
        public event RobotEventHandler NeedLoginVerify;
        public event RobotEventHandler NeedAddClusterVerify;
        public event RobotEventHandler AddFriendVerify;
        public event RobotEventHandler Receive_ExternalApi;
        public event RobotEventHandler JoinClusterVerify;
        public event RobotEventHandler SleepTimeOk;
        public event RobotEventHandler ReceiveInviteToAddCluster;
        public event RobotEventHandler ReceiveVoiceMessage;
        public event RobotEventHandler PassWordWrong;

        public delegate void RobotEventHandler(MessageClass e);

        /// <summary>
        /// 当前SDK的版本
        /// </summary>
        public static Version SdkVersion = new Version(0, 0, 1, 1);

        /// <summary>
        /// The uint and string overloads forward the receiver as-is without conversion, so the
        /// host's handler receives either type in Id for the same operation code.
        /// </summary>
        public void SendMessage(uint Receiver, string Message)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SendMessage, Receiver, Message);
        }


        public void SendMessage(string Receiver, string Message)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SendMessage, Receiver, Message);
        }

        public void SendClusterMessage(uint Receiver, string Message)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SendClusterMessage, Receiver, Message);
        }

        public void SendClusterMessage(string Receiver, string Message)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SendClusterMessage, Receiver, Message);
        }

        public void SendTempSession(uint Receiver, string Message)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SendTempSession, Receiver, Message);
        }

        public void SendTempSession(string Receiver, string Message)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SendTempSession, Receiver, Message);
        }

        /// <summary>
        /// Message is passed as null because a vibration carries no text.
        /// </summary>
        public void SendVibration(uint Receiver)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SendVibration, Receiver, null);
        }

        public void SendVibration(string Receiver)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SendVibration, Receiver, null);
        }

        public void ExitRobot()
        {

            if (Event_DoApi != null) Event_DoApi(QQRobotApi.ExitRobot, null, null);
        }

        /// <summary>
        /// The cast expects the host to return a Sdk_ClusterInfo for this operation code; with no
        /// handler registered the method returns null without calling anything.
        /// </summary>
        public Sdk_ClusterInfo GetClusterList()
        {
            return Event_DoApi != null ? (Sdk_ClusterInfo)Event_DoApi(QQRobotApi.GetClusterList, null, null) : null;
        }

        public Sdk_QQUserInfo GetFriendList()
        {
            return Event_DoApi != null ? (Sdk_QQUserInfo)Event_DoApi(QQRobotApi.GetFriendList, null, null) : null;
        }

        /// <summary>
        /// Without a registered handler this returns the fixed error string in place of a status,
        /// so callers can compare against that string to detect the missing registration.
        /// </summary>
        public string GetLoginStatus()
        {
            return Event_DoApi != null ? Event_DoApi(QQRobotApi.GetLoginStatus, null, null).ToString() : "客户端没有注册该方法！（Err：0001）";
        }

        /// <summary>
        /// Unlike the messaging methods, both arguments are numbers here: the cluster goes in Id
        /// and the QQ number in the Message slot.
        /// </summary>
        public void CreateSession(uint ClusterNum, uint QQNumber)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.CreateSession, ClusterNum, QQNumber);
        }

        public void CreateSession(string ClusterNum, string QQNumber)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.CreateSession, ClusterNum, QQNumber);
        }

        /// <summary>
        /// Returns the login verification image; SendVerify submits the code read from it.
        /// </summary>
        public System.Drawing.Image GetVerify()
        {
            return Event_DoApi != null ? (System.Drawing.Image)Event_DoApi(QQRobotApi.GetVerify, null, null) : null;
        }

        public System.Drawing.Image GetClusterVerify(uint ClusterNumber)
        {
            return Event_DoApi != null ? (System.Drawing.Image)Event_DoApi(QQRobotApi.GetClusterVerify, ClusterNumber, null) : null;
        }

        /// <summary>
        /// 发送登陆验证码
        /// </summary>
        /// <param name="VerifyCode">验证码</param>
        public bool SendVerify(string VerifyCode)
        {
            // Short-circuits: with no handler this returns false without invoking anything;
            // otherwise the host's result must be a boxed bool for the unboxing cast to succeed.
            return Event_DoApi != null && (bool)Event_DoApi(QQRobotApi.SendVerify, null, VerifyCode);
        }

        /// <summary>
        /// 发送群验证码
        /// </summary>
        /// <param name="Cluster">群号</param>
        /// <param name="VerifyCode">验证码</param>
        /// <returns></returns>
        public bool SendClusterVerify(uint Cluster, string VerifyCode)
        {
            // Cluster number in Id and code in Message; as with SendVerify, false means either no
            // handler or a false result from the host.
            return Event_DoApi != null && (bool)Event_DoApi(QQRobotApi.SendClusterVerify, Cluster, VerifyCode);
        }


        /// <summary>
        /// 登陆QQ
        /// </summary>
        public void LoginRobot()
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.LoginRobot, null, null);
        }

        /// <summary>
        /// 重置\重启QQ（PS：此接口无法区分重置与重启）
        /// </summary>
        /// <param name="IsFastLogin">是否不进行连接测速</param>
        public void ResetRobot(bool IsFastLogin = true)
        {
            // The flag travels boxed in the Id slot, and callers that omit it send true.
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.ResetRobot, IsFastLogin, null);
        }

        /// <summary>
        /// 添加黑名单
        /// </summary>
        /// <param name="QQ">QQ号</param>
        public void AddBlackList(uint QQ)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.AddBlacklist, QQ, null);
        }

        /// <summary>
        /// 删除黑名单
        /// </summary>
        /// <param name="QQ"></param>
        public void DelBlackList(uint QQ)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.DelBlacklist, QQ, null);
        }
        /// <summary>
        /// 修改签名
        /// </summary>
        /// <param name="Signature"></param>
        public void ModifySignature(string Signature)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.ModifySignature, null, Signature);
        }

        /// <summary>
        /// 更新配置
        /// </summary>
        public void UpdateConfig()
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.UpdateConfig, null, null);
        }

        /// <summary>
        /// 更新机器人信息
        /// </summary>
        public void UpdateRobotInfo()
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.UpdateRobotInfo, null, null);
        }

        /// <summary>
        /// 启用或禁用群
        /// </summary>
        /// <param name="Open">True:启用,False:禁用</param>
        public void Cluster(bool Open)
        {
            // Open travels boxed in Id with nothing in Message; Friend below uses the same layout
            // with its own operation code.
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.Cluster, Open, null);
        }

        public void Friend(bool Open)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.Friend, Open, null);
        }

        /// <summary>
        /// Both strings are passed through with no checks, status in Id and its text in Message.
        /// </summary>
        public void ChangeStatus(string Status, string StatusText)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.ChangeStatus, Status, StatusText);
        }

        /// <summary>
        /// 清理内存
        /// </summary>
        public void CleanMemory()
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.CleanMemory, null, null);
        }

        public void AddCluster(uint ClusterNumber, string Message)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.AddCluster, ClusterNumber, Message);
        }

        public void ChangeNick(string Nick)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.ChangeNick, null, Nick);
        }

        public void ExitCluster(uint ClusterNumber)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.ExitCluster, ClusterNumber, null);
        }

        /// <summary>
        /// 踢出群成员
        /// </summary>
        /// <param name="Cluster">群号</param>
        /// <param name="Member">群成员</param>
        public void KickOutMember(uint Cluster, uint Member)
        {
            // The member number rides in the Message slot, the same layout as CreateSession and
            // InviteMember.
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.KickOutMember, Cluster, Member);
        }

        /// <summary>
        /// 邀请群成员
        /// </summary>
        /// <param name="Cluster">群号</param>
        /// <param name="QQ">需要邀请的QQ号</param>
        public void InviteMember(uint Cluster, uint QQ)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.InviteMember, Cluster, QQ);
        }

        /// <summary>
        /// Same shape as SendClusterMessage, cluster number in Id and text in Message, but with a
        /// different operation code.
        /// </summary>
        public void SendTempClusterMessage(uint ClusterNumber, string Message)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SendTempClusterMessage, ClusterNumber, Message);
        }

        public string GetRobotClientKey()
        {
            // Uses the same fallback string as GetLoginStatus when no handler exists.
            return Event_DoApi != null ? Event_DoApi(QQRobotApi.GetRobotClientKey, null, null).ToString() : "客户端没有注册该方法！（Err：0001）";
        }

        public Sdk_ClusterInfo GetClusterInfo(uint ClusterNumber)
        {
            return Event_DoApi != null ? (Sdk_ClusterInfo)Event_DoApi(QQRobotApi.GetClusterInfo, ClusterNumber, null) : null;
        }

        /// <summary>
        /// 检查某群某成员是否是管理员（包含特维和主管理）-9:出错
        /// </summary>
        /// <param name="ClusterNumber">群号</param>
        /// <param name="MemberQQ">需要检查的成员QQ号</param>
        /// <returns>
        /// 返回此成员是否是管理员 255(保留为无)=>无 27=>特维 30=>管理员 40=>主管理
        /// </returns>
        public int IsClusterAdmin(uint ClusterNumber, uint MemberQQ)
        {
            // The host result is unboxed straight to int, so it has to be a boxed int; any other
            // numeric type would fail the cast.
            return Event_DoApi != null ? (int)Event_DoApi(QQRobotApi.IsClusterAdmin, ClusterNumber, MemberQQ) : -9;
        }

        public void SetFriendRemark(uint QQ, string Remark)
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.SetFriendRemark, QQ, Remark);
        }

        public void ShowMessage(string Message)
        {
            // The plugin's own PluginName is sent in the Id slot alongside the text.
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.ShowMessage, PluginName, Message);
        }

        /// <summary>
        /// 外部API接口
        /// </summary>
        /// <param name="e">数据传输类</param>
        /// <returns></returns>
        public string PostInterFace(MessageClass e)
        {
            // The MessageClass itself is passed in Id; the "as string" conversion turns a
            // non-string host result into null instead of throwing.
            return Event_DoApi != null ? Event_DoApi(QQRobotApi.PostInterFace, e, null) as string : "客户端没有注册该方法！（Err：0001）";
        }

        public void ReStartRobot()
        {
            if (Event_DoApi != null) Event_DoApi(QQRobotApi.ReStartRobot, null, null);
        }

        /// <summary>
        /// 触发机器人事件
        /// </summary>
        /// <param name="e">数据传输类</param>
        public void OnEvent(MessageClass e)
        {
            // Each known event code raises its matching event. Codes without a case fall through
            // and are ignored, and events with no subscribers are skipped by the null checks.
            switch (e.Event)
            {

                case QQRobotEvent.ReceiveAddFriends:
                    if (ReceiveAddFriends != null) ReceiveAddFriends(e);
                    break;
                case QQRobotEvent.ReceiveClusterIM:
                    if (ReceiveClusterIM != null) ReceiveClusterIM(e);
                    break;
                case QQRobotEvent.ReceiveNormalIM:
                    if (ReceiveNormalIM != null) ReceiveNormalIM(e);
                    break;
                case QQRobotEvent.ReceiveTempClusterIM:
                    if (ReceiveTempClusterIM != null) ReceiveTempClusterIM(e);
                    break;
                case QQRobotEvent.ReceiveTempSession:
                    if (ReceiveTempSession != null) ReceiveTempSession(e);
                    break;
                case QQRobotEvent.ReceiveVibration:
                    if (ReceiveVibration != null) ReceiveVibration(e);
                    break;
                case QQRobotEvent.ReceiveInputState:
                    if (ReceiveInputState != null) ReceiveInputState(e);
                    break;
                case QQRobotEvent.ReceiveSignatureChanged:
                    if (ReceiveSignatureChanged != null) ReceiveSignatureChanged(e);
                    break;
                case QQRobotEvent.ReceiveFriendChangeStatus:
                    if (ReceiveFriendChangeStatus != null) ReceiveFriendChangeStatus(e);
                    break;
                case QQRobotEvent.LoginSucceed:
                    if (LoginSucceed != null) LoginSucceed(e);
                    break;
                case QQRobotEvent.AddClusterSucceed:
                    if (AddClusterSucceed != null) AddClusterSucceed(e);
                    break;
                case QQRobotEvent.ReceiveNewMemberAdd:
                    if (ReceiveNewMemberAdd != null) ReceiveNewMemberAdd(e);
                    break;
                case QQRobotEvent.ReceiveKickOut:
                    if (ReceiveKickOut != null) ReceiveKickOut(e);
                    break;
                case QQRobotEvent.RemovedFromCluster:
                    if (RemovedFromCluster != null) RemovedFromCluster(e);
                    break;
                case QQRobotEvent.MemberCardChanged:
                    if (MemberCardChanged != null) MemberCardChanged(e);
                    break;
                case QQRobotEvent.NeedLoginVerify:
                    if (NeedLoginVerify != null) NeedLoginVerify(e);
                    break;
                case QQRobotEvent.NeedAddClusterVerify:
                    if (NeedAddClusterVerify != null) NeedAddClusterVerify(e);
                    break;
                case QQRobotEvent.AddFriendVerify:
                    if (AddFriendVerify != null) AddFriendVerify(e);
                    break;
                case QQRobotEvent.ReceiveExternalApi:
                    if (Receive_ExternalApi != null) Receive_ExternalApi(e);
                    break;
                // This is the one case whose event name differs from its code: a join request
                // raises JoinClusterVerify.
                case QQRobotEvent.ReceiveRequestJoinCluster:
                    if (JoinClusterVerify != null) JoinClusterVerify(e);
                    break;
                case QQRobotEvent.SleepTimeOk:
                    if (SleepTimeOk != null) SleepTimeOk(e);
                    break;
                case QQRobotEvent.ReceiveInviteToAddCluster:
                    if (ReceiveInviteToAddCluster != null) ReceiveInviteToAddCluster(e);
                    break;
                case QQRobotEvent.ReceiveVoiceMessage:
                    if (ReceiveVoiceMessage != null) ReceiveVoiceMessage(e);
                    break;
                case QQRobotEvent.PassWordWrong:
                    if (PassWordWrong != null) PassWordWrong(e);
                    break;
            }
        }


        /// <summary>
        /// 注册当前的API事件
        /// </summary>
        /// <param name="api">API方法体</param>
        public void RegApiEvent(DoApi api)
        {
            // Only the first registration takes effect. Later calls are ignored while a handler is
            // attached, so a second host callback cannot replace the first until Dispose clears
            // it.
            if (Event_DoApi == null)
                Event_DoApi += api.Invoke;
        }

        /// <summary>
        /// Same first-registration-wins rule as RegApiEvent, applied to the value lookup.
        /// </summary>
        public void RegGetValueEvent(GetValue Va)
        {
            if (Event_GetValue == null)
                Event_GetValue += Va.Invoke;
        }

        /// <summary>
        /// 随机生成一串密钥
        /// </summary>
        /// <param name="len">密钥的长度</param>
        /// <returns></returns>
        public string RandomKey(int len)
        {
            // Each of the len bytes comes from the cryptographic random provider, and each becomes
            // two uppercase hex digits below.
            var random = new byte[len];
            using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
            {
                rng.GetBytes(random);
            }
            var sbuilder = new System.Text.StringBuilder();

            foreach (var b in random)
            {
                sbuilder.Append(b.ToString("X2"));
            }
            // Drops the final hex digit, so the key is one character shorter than twice len: len =
            // 4 gives 8 digits, trimmed to 7.
            sbuilder.Remove(sbuilder.Length - 1, 1);
            return sbuilder.ToString();
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Clearing Event_DoApi first makes every later command a no-op and lets RegApiEvent
            // accept a new handler. Because OnClosePlug runs last, commands issued from inside it
            // do nothing.
            Event_DoApi = null;
            Event_GetValue = null;
            ReceiveAddFriends = null;
            ReceiveClusterIM = null;
            ReceiveNormalIM = null;
            ReceiveTempSession = null;
            ReceiveVibration = null;
            ReceiveSignatureChanged = null;
            ReceiveFriendChangeStatus = null;
            ReceiveInputState = null;
            LoginSucceed = null;
            AddClusterSucceed = null;
            ReceiveNewMemberAdd = null;
            ReceiveTempClusterIM = null;
            ReceiveKickOut = null;
            RemovedFromCluster = null;
            MemberCardChanged = null;
            OnClosePlug();
        }

        /// <summary>
        /// 插件安装（PS：无返回时，默认返回成功状态）
        /// </summary>
        /// <returns>
        /// 插件安装成功返回True
        /// 插件安装失败返回False
        /// </returns>
        public virtual bool Install()
        {
            // The default reports success; a subclass overrides this to return false when its
            // install fails.
            return true;
        }

        /// <summary>
        /// 在插件关闭之前会执行此方法，用于接收关闭前串行化操作（PS:机器人应用程序会处理此方法，以避免异常退出）
        /// </summary>
        public virtual void OnClosePlug()
        {

        }


        /// <summary>
        /// Read-only lookup forwarded to the GetValue callback; it yields null when none is
        /// registered, so callers have to handle a null value.
        /// </summary>
        public object this[QQRobotValue PropName]
        {
            get
            {
                return Event_GetValue?.Invoke(PropName);
            }
        }

        string errorMessage;
        public string ErrorMessage { get => errorMessage; set => errorMessage = value; }
        /// <summary>
        /// 插件作者
        /// </summary>
        public abstract string Author { get; }

        /// <summary>
        /// 插件名字
        /// </summary>
        public abstract string PluginName { get; }

        /// <summary>
        /// Each subclass must supply a value; nothing in this class reads it.
        /// </summary>
        public abstract string PluginKey { get; }

        /// <summary>
        /// 公告
        /// </summary>
        public abstract string Description { get; }

        /// <summary>
        /// 插件的版本
        /// </summary>
        public abstract Version PluginVersion { get; }

        /// <summary>
        /// 可外部链接API的名字
        /// （留空代表不支持外部链接）
        /// （只允许输入26个纯英文字母符[区分大小写，但不会发生冲突]）
        /// （输入 Plug 代表是插件装载器，本项目是官方内置项目，属于例外情况）
        /// （PS：输入的名字在同级运行时随机名字的密钥不会被生成） 
        /// （PS：SDK提供了一个方法用来生成长度可选的密文 RandomKey，若生成密文与配置中的密文相同请务必重新生成）
        /// （PS：若不相同保存密文到配置信息中（PS：当其他机器人连接成功时会自动获取当前密文用于判断是否来自同一机器人）
        /// （PS：一定要重载机器人事件 ReceiveExternalApi 用于处理传入的数据）
        /// </summary>
        public virtual string PlugExternalName { get { return string.Empty; } }

        /// <summary>
        /// 当前插件的图标
        /// </summary>
        public abstract System.Drawing.Image PlugImage { get; }

        /// <summary>
        /// 插件的协议内容
        /// </summary>
        public abstract string Agreement { get; }

        /// <summary>
        /// 配置界面的初始化
        /// </summary>
        public abstract void SetForm();

        /// <summary>
        /// 插件的初始化
        /// </summary>
        public abstract void Init();
    }
}
