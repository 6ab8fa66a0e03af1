/*
 * Gives a plugin a store of named objects, kept as one dictionary in one encrypted file under the
 * application's startup folder. Each GetObject and AddObject call rereads the whole file through
 * Z_Db before acting, and AddObject writes the whole dictionary back, so the file and not the
 * in-memory dictionary holds the current state.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace QQRobot.SDK
{
    public class SDK_Db
    {
        [NonSerialized()]
        private ClientSdk sdk;
        [NonSerialized()]
        private Z_Db db = new Z_Db();
        private Dictionary<string, object> Objects = new Dictionary<string, object>();

        public SDK_Db(ClientSdk s)
        {
            this.sdk = s;
        }

        /// <summary>
        /// Example: QQ number 12345, author A, plugin name P and key K give
        /// StartupPath\QQ\12345\Plugins\Config\A.P.K.Config.
        /// </summary>
        private string Path
        {
            get
            {
                return Application.StartupPath + string.Format("\\QQ\\{0}\\Plugins\\Config\\{1}.{2}.{3}.Config",
                    this.sdk[QQRobotValue.QQNumber], this.sdk.Author, this.sdk.PluginName, this.sdk.PluginKey);
            }
        }

        /// <summary>
        /// Replaces Objects with whatever Read returns. Read gives null when the file cannot be
        /// turned back into an object.
        /// </summary>
        public void ReadData()
        {
            Objects = (Dictionary<string, object>)db.Read(Path, "YOUR_DATA_KEY");
        }

        public bool SavaData()
        {
            return db.Save(Path, "YOUR_DATA_KEY", Objects);
        }

        /// <summary>
        /// Returns null both for an unknown name and when reading failed. In the failure case
        /// Objects is reset to empty, but nothing is saved.
        /// </summary>
        public object GetObject(string Name)
        {
            ReadData();
            if (Objects == null)
            {
                Objects = new Dictionary<string, object>();
                return null;
            }
            if (Objects.ContainsKey(Name))
            {
                return Objects[Name];
            }
            return null;
        }

        /// <summary>
        /// If reading failed, an empty dictionary is saved first. The entry is then set, replacing
        /// any existing one with the same name, and the whole dictionary is saved again. The bool
        /// results of both saves are ignored.
        /// </summary>
        public void AddObject(string Name, object Obj)
        {
            ReadData();
            if (Objects == null)
            {
                Objects = new Dictionary<string, object>();
                SavaData();
            }
            Objects[Name] = Obj;
            SavaData();
        }
    }
}
