/*
 * Exposes the settings singleton as My.Settings; the getter returns MySettings.Default each time,
 * so every caller shares one synchronized instance.
 */
namespace BTSData.My;

using System.ComponentModel.Design;
using System.Diagnostics;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

[StandardModule, HideModuleName, DebuggerNonUserCode]
internal static class MySettingsProperty
{
    [HelpKeyword("My.Settings")]
    internal static global::BTSData.My.MySettings Settings
    {
        get
        {
            return global::BTSData.My.MySettings.Default;
        }
    }
}
