// 示例插件，以及代替QQ机器人主程序（宿主）的 Main。
// An example plug-in, and Main as a stand-in for the QQ robot host program, which is not part of this project.
using System;
using QQRobot.SDK;

namespace Example
{
    /// <summary>
    /// 示例插件：计数收到的消息并回复
    /// </summary>
    public class EchoPlug : ClientSdk
    {
        private SDK_Db db;

        public override string Author { get { return "Example"; } }
        public override string PluginName { get { return "EchoPlug"; } }
        public override string PluginKey { get { return "EchoKey"; } }
        public override string Description { get { return "Counts and answers each message."; } }
        public override Version PluginVersion { get { return new Version(1, 0); } }
        public override System.Drawing.Image PlugImage { get { return null; } }
        public override string Agreement { get { return string.Empty; } }

        public override void SetForm()
        {
        }

        public override void Init()
        {
            db = new SDK_Db(this);
            ReceiveNormalIM += e => SendMessage(e.Sender, Count(e));
            ReceiveClusterIM += e => SendClusterMessage(e.ClusterNum, Count(e));
        }

        private string Count(MessageClass e)
        {
            // GetObject gives null before the first save, so the count starts at 1. The cast
            // expects a boxed int, and AddObject below always stores one. With 4 stored and the
            // text "hi", the reply is "#5 hi".
            int count = (int)(db.GetObject("Count") ?? 0) + 1;
            db.AddObject("Count", count);
            return "#" + count + " " + e.Message;
        }
    }

    public static class Program
    {
        const uint RobotQQ = 10000;

        public static void Main()
        {
            EchoPlug plug = new EchoPlug();
            // The load information is built from the plug-in's own properties. The file data is
            // left null.
            PlugClass info = new PlugClass(plug.PluginName, plug.PluginVersion, plug.PluginKey, plug.PlugExternalName, plug.Author, plug.Description, ClientSdk.SdkVersion, null);
            Console.WriteLine("Loading " + info.Name + " " + info.Version + " (key " + info.PlugKey + ", SDK " + info.SdkVersion + ")");

            // Both callbacks must be registered before Install and Init. Only the first
            // registration of each is kept, and SDK_Db puts its file under the QQ number this
            // lookup answers.
            plug.RegApiEvent((api, id, message) => { Console.WriteLine(api + " " + id + " " + message); return null; });
            plug.RegGetValueEvent(name => name == QQRobotValue.QQNumber ? (object)RobotQQ : null);
            plug.Install();
            plug.Init();

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The split limit keeps spaces inside the text. "friend 12 hi there" gives
                // "friend", "12" and "hi there".
                string[] friend = line.Split(new[] { ' ' }, 3);
                string[] cluster = line.Split(new[] { ' ' }, 4);
                uint clusterNum, sender;
                // A cluster line fails this test because its first word is "cluster", so it falls
                // to the next branch.
                if (friend.Length == 3 && friend[0] == "friend" && uint.TryParse(friend[1], out sender))
                    plug.OnEvent(new MessageClass(QQRobotEvent.ReceiveNormalIM, 0, 0, string.Empty, sender, string.Empty, friend[2], RobotQQ, 0));
                else if (cluster.Length == 4 && cluster[0] == "cluster" && uint.TryParse(cluster[1], out clusterNum) && uint.TryParse(cluster[2], out sender))
                    plug.OnEvent(new MessageClass(QQRobotEvent.ReceiveClusterIM, clusterNum, clusterNum, string.Empty, sender, string.Empty, cluster[3], RobotQQ, 0));
                else
                    Console.WriteLine("Type: friend SENDER TEXT  or  cluster CLUSTER SENDER TEXT");
            }
            // Dispose drops the host callbacks and calls OnClosePlug.
            plug.Dispose();
        }
    }
}
