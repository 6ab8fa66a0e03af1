/*
 * Unit tests that drive ClientSdk from the plug-in side through TestPlug, a minimal subclass.
 * Hosted() plays the host: each API call is recorded in calls as "api id message" and answered
 * with whatever answer holds, and the value lookup reports robot QQ number 4242. The tests check
 * that actions and queries reach the host in a fixed text form, and what defaults apply when no
 * host is registered. They also cover OnEvent dispatch, the indexer, Dispose, RandomKey, the
 * SDK_Db and Z_Db stores, and PlugClass serialization and key checks. xUnit builds a fresh
 * SdkTests for each test, so calls and answer start empty in every one.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;
using Xunit;

namespace QQRobot.SDK.Tests
{
    /// <summary>
    /// 测试用插件，如插件作者所写
    /// </summary>
    public class TestPlug : ClientSdk
    {
        /// <summary>
        /// A public field so one test can give a second plug-in its own PluginKey and with it a
        /// separate config file.
        /// </summary>
        public string Key = "key1";
        /// <summary>
        /// Set only by OnClosePlug, so the life-cycle test can see that Dispose closed the plug-in.
        /// </summary>
        public bool Closed;
        public override string Author { get { return "Tester"; } }
        public override string PluginName { get { return "TestPlug"; } }
        public override string PluginKey { get { return Key; } }
        public override string Description { get { return "test"; } }
        public override Version PluginVersion { get { return new Version(1, 0); } }
        public override System.Drawing.Image PlugImage { get { return null; } }
        public override string Agreement { get { return ""; } }
        public override void SetForm() { }
        public override void Init() { }
        public override void OnClosePlug() { Closed = true; }
    }

    public class SdkTests
    {
        /// <summary>
        /// The text that string-returning queries give when no API handler is registered.
        /// </summary>
        const string Unregistered = "客户端没有注册该方法！（Err：0001）";
        /// <summary>
        /// A null argument prints as empty, which is why calls without an id or message appear as
        /// "LoginRobot  " with two spaces.
        /// </summary>
        List<string> calls = new List<string>();
        /// <summary>
        /// Boxed and returned unchanged to every query, so each test sets it just before the query
        /// whose answer it checks.
        /// </summary>
        object answer;

        /// <summary>
        /// Registers both host callbacks but never calls Install or Init, which these tests do not
        /// need.
        /// </summary>
        TestPlug Hosted()
        {
            var plug = new TestPlug();
            plug.RegApiEvent((api, id, message) => { calls.Add(api + " " + id + " " + message); return answer; });
            plug.RegGetValueEvent(name => name == QQRobotValue.QQNumber ? (object)4242u : null);
            return plug;
        }

        /// <summary>
        /// Every field but the event kind and the text is fixed, with 4242 matching the number
        /// Hosted reports.
        /// </summary>
        static MessageClass Message(QQRobotEvent kind, string text)
        {
            return new MessageClass(kind, 5, 5, "cluster", 6, "nick", text, 4242, 0);
        }

        /// <summary>
        /// Each call uses a distinct number or text, so every recorded string names exactly one
        /// call, and both the uint and string overloads are covered.
        /// </summary>
        static void ActAll(ClientSdk p)
        {
            p.SendMessage(1u, "a"); p.SendMessage("2", "b");
            p.SendClusterMessage(3u, "c"); p.SendClusterMessage("4", "d");
            p.SendTempSession(5u, "e"); p.SendTempSession("6", "f");
            p.SendVibration(7u); p.SendVibration("8");
            p.CreateSession(9u, 10u); p.CreateSession("11", "12");
            p.SendTempClusterMessage(13, "g"); p.ShowMessage("h");
            p.LoginRobot(); p.ResetRobot(); p.ReStartRobot(); p.ExitRobot();
            p.UpdateConfig(); p.UpdateRobotInfo(); p.CleanMemory();
            p.ModifySignature("sig"); p.ChangeNick("nick"); p.ChangeStatus("online", "busy");
            p.Cluster(true); p.Friend(false);
            p.AddCluster(14, "hi"); p.ExitCluster(15); p.KickOutMember(16, 17); p.InviteMember(18, 19);
            p.AddBlackList(20); p.DelBlackList(21); p.SetFriendRemark(22, "pal");
        }

        [Fact]
        public void Actions_ReachTheHostWithTheirApiAndArguments()
        {
            ActAll(Hosted());
            // ShowMessage sends the plug-in name as the id and ResetRobot sends True.
            // ModifySignature and ChangeNick put their value in the message slot, and the
            // blacklist calls reach the host spelled "AddBlacklist" and "DelBlacklist".
            Assert.Equal(new[] {
                "SendMessage 1 a", "SendMessage 2 b", "SendClusterMessage 3 c", "SendClusterMessage 4 d",
                "SendTempSession 5 e", "SendTempSession 6 f", "SendVibration 7 ", "SendVibration 8 ",
                "CreateSession 9 10", "CreateSession 11 12", "SendTempClusterMessage 13 g", "ShowMessage TestPlug h",
                "LoginRobot  ", "ResetRobot True ", "ReStartRobot  ", "ExitRobot  ",
                "UpdateConfig  ", "UpdateRobotInfo  ", "CleanMemory  ",
                "ModifySignature  sig", "ChangeNick  nick", "ChangeStatus online busy", "Cluster True ", "Friend False ",
                "AddCluster 14 hi", "ExitCluster 15 ", "KickOutMember 16 17", "InviteMember 18 19",
                "AddBlacklist 20 ", "DelBlacklist 21 ", "SetFriendRemark 22 pal" }, calls);
        }

        [Fact]
        public void Actions_WithNoHost_DoNothing()
        {
            // Passes if nothing throws: with no API handler, every action is dropped.
            ActAll(new TestPlug());
        }

        [Fact]
        public void Queries_ReturnWhatTheHostAnswers()
        {
            var plug = Hosted();
            // PostInterFace sends the whole message object as the id, so the expected string
            // embeds e's ToString.
            var e = Message(QQRobotEvent.ReceiveExternalApi, "data");
            var clusters = new Sdk_ClusterInfo();
            answer = clusters;
            Assert.Same(clusters, plug.GetClusterList());
            Assert.Same(clusters, plug.GetClusterInfo(5));
            var friends = new Sdk_QQUserInfo();
            answer = friends;
            Assert.Same(friends, plug.GetFriendList());
            answer = "online";
            Assert.Equal("online", plug.GetLoginStatus());
            Assert.Equal("online", plug.GetRobotClientKey());
            Assert.Equal("online", plug.PostInterFace(e));
            // IsClusterAdmin hands back the host's int unchanged.
            answer = 30;
            Assert.Equal(30, plug.IsClusterAdmin(5, 6));
            answer = true;
            Assert.True(plug.SendVerify("abcd"));
            Assert.True(plug.SendClusterVerify(5, "efgh"));
            // Both verify-image queries return the host's image as the same object.
            answer = new System.Drawing.Bitmap(1, 1);
            Assert.Same(answer, plug.GetVerify());
            Assert.Same(answer, plug.GetClusterVerify(7));
            Assert.Equal(new[] {
                "GetClusterList  ", "GetClusterInfo 5 ", "GetFriendList  ", "GetLoginStatus  ", "GetRobotClientKey  ",
                "PostInterFace " + e + " ", "IsClusterAdmin 5 6", "SendVerify  abcd", "SendClusterVerify 5 efgh",
                "GetVerify  ", "GetClusterVerify 7 " }, calls);
        }

        /// <summary>
        /// With no host, object queries give null, string queries give Unregistered, IsClusterAdmin
        /// gives -9 and the verify sends give false.
        /// </summary>
        [Fact]
        public void Queries_WithNoHost_GiveTheDefaults()
        {
            var plug = new TestPlug();
            Assert.Null(plug.GetClusterList());
            Assert.Null(plug.GetClusterInfo(5));
            Assert.Null(plug.GetFriendList());
            Assert.Null(plug.GetVerify());
            Assert.Null(plug.GetClusterVerify(5));
            Assert.Equal(Unregistered, plug.GetLoginStatus());
            Assert.Equal(Unregistered, plug.GetRobotClientKey());
            Assert.Equal(Unregistered, plug.PostInterFace(Message(QQRobotEvent.ReceiveExternalApi, "data")));
            Assert.Equal(-9, plug.IsClusterAdmin(5, 6));
            Assert.False(plug.SendVerify("abcd"));
            Assert.False(plug.SendClusterVerify(5, "abcd"));
        }

        [Fact]
        public void OnEvent_RaisesTheOneMatchingEvent()
        {
            // OnEvent with no subscribers must not throw.
            new TestPlug().OnEvent(Message(QQRobotEvent.ReceiveNormalIM, "no handler"));
            var plug = new TestPlug();
            var raised = new List<string>();
            // Subscribes to every RobotEventHandler event by reflection. Each handler records
            // "text>event name", and the foreach variable is fresh per iteration, so each one
            // keeps its own name.
            foreach (var ev in typeof(ClientSdk).GetEvents().Where(ev => ev.EventHandlerType == typeof(ClientSdk.RobotEventHandler)))
                ev.AddEventHandler(plug, new ClientSdk.RobotEventHandler(e => raised.Add(e.Message + ">" + ev.Name)));
            var kinds = Enum.GetValues(typeof(QQRobotEvent)).Cast<QQRobotEvent>().ToList();
            foreach (var kind in kinds)
                plug.OnEvent(Message(kind, kind.ToString()));
            // These kinds raise no event at all.
            var ignored = new[] { QQRobotEvent.None, QQRobotEvent.NeedAddFriendVerify, QQRobotEvent.AddFriendSucceed, QQRobotEvent.AddFriendFail };
            // These two kinds raise events whose names differ from the kind.
            var renamed = new Dictionary<string, string> { { "ReceiveExternalApi", "Receive_ExternalApi" }, { "ReceiveRequestJoinCluster", "JoinClusterVerify" } };
            // Comparing whole sequences in enum order catches a missing, extra or duplicate raise,
            // not just a wrong event name.
            Assert.Equal(kinds.Except(ignored).Select(k => k + ">" + (renamed.ContainsKey(k.ToString()) ? renamed[k.ToString()] : k.ToString())), raised);
        }

        [Fact]
        public void Indexer_AnswersThroughTheLookup()
        {
            Assert.Equal(4242u, Hosted()[QQRobotValue.QQNumber]);
            // The lookup returns null for any value except QQNumber.
            Assert.Null(Hosted()[QQRobotValue.AdminQQ]);
            Assert.Null(new TestPlug()[QQRobotValue.QQNumber]);
        }

        [Fact]
        public void LifeCycle_FirstRegistrationWins_DisposeDropsTheHostAndClosesThePlug()
        {
            var plug = Hosted();
            // Later registrations are ignored: "second" must never be recorded and the number
            // stays 4242.
            plug.RegApiEvent((api, id, message) => { calls.Add("second"); return null; });
            plug.RegGetValueEvent(name => 1u);
            var received = 0;
            plug.ReceiveNormalIM += e => received++;
            Assert.True(plug.Install());
            plug.LoginRobot();
            Assert.Equal(4242u, plug[QQRobotValue.QQNumber]);

            // From here on, actions no longer reach the host, OnEvent raises nothing and the
            // indexer gives null.
            plug.Dispose();
            plug.LoginRobot();
            plug.OnEvent(Message(QQRobotEvent.ReceiveNormalIM, "late"));
            Assert.True(plug.Closed);
            Assert.Equal(new[] { "LoginRobot  " }, calls);
            Assert.Equal(0, received);
            Assert.Null(plug[QQRobotValue.QQNumber]);
        }

        [Fact]
        public void RandomKey_IsNewHexOnEveryCall()
        {
            var plug = new TestPlug();
            // Only the uppercase-hex form and the difference between two calls are checked; the
            // length is not asserted.
            string a = plug.RandomKey(16), b = plug.RandomKey(16);
            Assert.Matches("^[0-9A-F]+$", a);
            Assert.NotEqual(a, b);
        }

        [Fact]
        public void SdkDb_KeepsObjectsPerPlugInInItsConfigFile()
        {
            var plug = Hosted();
            var other = Hosted();
            other.Key = "key2";
            // The store lives under the robot number the lookup reports, with files named
            // Author.PluginName.PluginKey.Config.
            string dir = Application.StartupPath + "\\QQ\\4242\\Plugins\\Config";
            try
            {
                new SDK_Db(plug).AddObject("count", 3);
                Assert.True(File.Exists(dir + "\\Tester.TestPlug.key1.Config"));
                Assert.Equal(3, new SDK_Db(plug).GetObject("count"));
                Assert.Null(new SDK_Db(plug).GetObject("unknown"));
                // Same author and name, but a different key, so this instance reads its own empty
                // file.
                Assert.Null(new SDK_Db(other).GetObject("count"));
            }
            finally
            {
                // File.Delete does not throw for a missing file, so cleanup works even when the
                // key2 file was never written.
                File.Delete(dir + "\\Tester.TestPlug.key1.Config");
                File.Delete(dir + "\\Tester.TestPlug.key2.Config");
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void ZDb_ReadsBackWithItsKeyOnly()
        {
            // A fresh random directory keeps runs from reading each other's files.
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            // The path mixes separators and passes through a "db" folder that does not exist yet,
            // so Save must create it.
            string file = dir + "/db\\data.db";
            try
            {
                var db = new Z_Db();
                Assert.True(db.Save(file, "key", new List<string> { "a", "b" }));
                Assert.Equal(new List<string> { "a", "b" }, db.Read(file, "key"));
                // A wrong key or a missing file both give null rather than an exception.
                Assert.Null(db.Read(file, "wrong"));
                Assert.Null(db.Read(dir + "/missing.db", "key"));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void PlugClass_KeepsItsValuesAndSerializesWithoutRunTimeFields()
        {
            var version = new Version(1, 2);
            var data = new byte[] { 1, 2 };
            // Arguments go in the order name, version, key, external name, author, tag, SDK
            // version, file data.
            var plug = new PlugClass("Name", version, "key", "Ext", "Tester", "tag", ClientSdk.SdkVersion, data);
            // Set the run-time fields, which must not survive the round trip.
            plug.Client = new TestPlug();
            plug.Status = PlugClass.RunningStatus.运行中;
            plug.Domain = AppDomain.CurrentDomain;
            var formatter = new BinaryFormatter();
            var stream = new MemoryStream();
            formatter.Serialize(stream, plug);
            stream.Position = 0;
            var copy = (PlugClass)formatter.Deserialize(stream);
            Assert.Equal(new object[] { "Name", version, "key", "Ext", "Tester", "tag", ClientSdk.SdkVersion, data },
                new object[] { copy.Name, copy.Version, copy.PlugKey, copy.PlugExternalName, copy.Author, copy.Tag, copy.SdkVersion, copy.FileData });
            Assert.Null(copy.Client);
            // Status comes back as 停止, not the 运行中 it had before serializing.
            Assert.Equal(PlugClass.RunningStatus.停止, copy.Status);
            Assert.Null(copy.Domain);
        }

        [Fact]
        public void PlugClass_RefusesNamesUnderThreeCharacters()
        {
            // The constructor accepts the two-character key; only reading PlugKey or assigning it
            // throws, each with its own message, and the external-name setter does the same.
            var plug = new PlugClass("Name", new Version(1, 0), "ab", "", "Tester", "", ClientSdk.SdkVersion, null);
            Assert.Equal("密钥长度不足3位。插件启动失败！", Assert.Throws<Exception>(() => plug.PlugKey).Message);
            Assert.Equal("密钥长度不足3位。", Assert.Throws<Exception>(() => plug.PlugKey = "xy").Message);
            Assert.Equal("外部通信名称长度不能小于三位！", Assert.Throws<Exception>(() => plug.PlugExternalName = "xy").Message);
        }
    }
}
