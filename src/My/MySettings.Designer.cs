using System.ComponentModel;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.CodeDom.Compiler;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace AmedasDownloader4Cmd.My
{
    [GeneratedCode("Microsoft.VisualStudio.Editors.SettingsDesigner.SettingsSingleFileGenerator", "10.0.0.0"), EditorBrowsable(EditorBrowsableState.Advanced)]
    internal sealed class MySettings : System.Configuration.ApplicationSettingsBase
    {
        static MySettings defaultInstance = (MySettings)System.Configuration.ApplicationSettingsBase.Synchronized(new MySettings());

        [DebuggerNonUserCode()]
        public MySettings()
        {
        }

        public static MySettings Default
        {
            get
            {
                return defaultInstance;
            }
        }
    }

}
