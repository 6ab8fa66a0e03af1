namespace QQRobot.SDK
{
    /// <summary>
    /// 机器人API函数指针
    /// </summary>
    public enum QQRobotApi
    {
        /// <summary>
        /// Numbers follow declaration order from 0, so inserting or reordering a member shifts the
        /// value of every member after it.
        /// </summary>
        SendMessage,//发送消息
        SendClusterMessage,//发送群消息
        SendTempSession,//发送临时会话
        SendVibration,//发送窗口抖动
        ExitRobot,//退出机器人
        GetClusterList,//获取群列表
        GetLoginStatus,//获取登录状态
        GetVerify,//获取验证码
        GetClusterVerify,//获取群临时会话验证码
        SendVerify,//提交验证码
        LoginRobot,//机器人登录
        ResetRobot,//关闭机器人
        AddBlacklist,//添加对象到黑名单
        DelBlacklist,//从黑名单中移除
        ModifySignature,//修改机器人签名
        UpdateConfig,//更新配置信息
        UpdateRobotInfo,//手动更新机器人信息
        Cluster,//获取群
        Friend,//获取好友
        ChangeStatus,//修改聊天状态
        CleanMemory,//清理内存
        AddCluster,//申请加入群
        SendClusterVerify,//验证加群请求
        ChangeNick,//修改昵称
        ExitCluster,//退出群
        KickOutMember,//剔出群成员
        InviteMember,//添加群成员
        SendTempClusterMessage,//发送临时会话群消息
        GetFriendList,//获取好友列表
        GetRobotClientKey,//获取机器人的clientkey
        GetClusterInfo,//获取群信息
        IsClusterAdmin,//判断是否是管理员或群主
        ShowMessage,//在对话窗口中添加一条提示信息
        SetFriendRemark,//修改好友备注
        PostInterFace,//发送接口数据包
        ReStartRobot,//重启机器人
        CreateSession//发起一个临时会话
    }
    /// <summary>
    /// 机器人事件函数指针
    /// </summary>
    public enum QQRobotEvent:byte
    {
        /// <summary>
        /// None is 0, the default of this type, so an event left unset reads as None. The byte base
        /// allows at most 256 members; PassWordWrong is currently 27.
        /// </summary>
        None,
        ReceiveAddFriends,//收到好友添加请求
        ReceiveClusterIM,//收到群消息
        ReceiveNormalIM,//收到普通消息
        ReceiveTempClusterIM,//收到临时会话群消息
        ReceiveTempSession,//收到临时会话请求
        ReceiveVibration,//收到窗口抖动普通好友的
        ReceiveInputState,//收到聊天状态
        ReceiveSignatureChanged,//收到好友签名更新
        ReceiveFriendChangeStatus,//收到好友状态改变
        LoginSucceed,//机器人登录成功
        AddClusterSucceed,//进入群，成功登录
        ReceiveNewMemberAdd,//收到群新成员添加
        ReceiveKickOut,//收到群成员被剔除
        RemovedFromCluster,//机器人被剔除
        MemberCardChanged,//群成员名片被修改（不是自己）
        NeedLoginVerify,//需要登录验证码
        NeedAddClusterVerify,//进入群需要验证
        NeedAddFriendVerify,//加好友需要验证
        AddFriendVerify,//发送加人好友验证信息
        AddFriendSucceed,//添加好友成功
        AddFriendFail,//添加好友失败
        ReceiveExternalApi,//收到外部接口数据包
        ReceiveRequestJoinCluster,//收到其他人申请的进群消息
        SleepTimeOk,//安全休整时间到
        ReceiveInviteToAddCluster,//收到拉人入群通知信息
        ReceiveVoiceMessage,//收到对方发来的语音消息
        PassWordWrong,//账号密码错误
    }
    /// <summary>
    /// 机器人信息类型
    /// </summary>
    public enum QQRobotValue
    {
        /// <summary>
        /// Values are implicit from declaration order starting at QQNumber = 0; add new members
        /// only at the end to keep existing numbers unchanged.
        /// </summary>
        QQNumber,//机器人QQ号码
        LicenseType,//机器人服务类型
        InterFaceUrl,//机器人接口地址
        InterFaceEncoder,//机器人接口数据加密方式
        RobotKey,//用于校验解密的机器人key
        AdminQQ,//QQ的管理员QQ号码
        BlackList,//黑名单列表
        ApiPort,//程序启动的API端口
        IsFastLogin//是否是快速登录
    }
}
