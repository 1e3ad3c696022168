namespace BTSData.My;

using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Microsoft.VisualBasic.MyServices.Internal;
using System;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using global::BTSData.My.Resources;

[global::Microsoft.VisualBasic.CompilerServices.StandardModule]
[HideModuleName]
[GeneratedCode("MyTemplate", "10.0.0.0")]
internal static class MyProject
{
    private static readonly ThreadSafeObjectProvider<global::BTSData.My.MyComputer> m_ComputerObjectProvider = new();

    [EditorBrowsable(EditorBrowsableState.Never)]
    [ComVisible(false)]
    internal sealed class ThreadSafeObjectProvider<T> where T : new()
    {
        private readonly ContextValue<T> m_Context;

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerHidden]
        public ThreadSafeObjectProvider()
        {
            m_Context = new ContextValue<T>();
        }

        internal T GetInstance
        {
            [DebuggerHidden]
            get
            {
                var value = m_Context.Value;
                if (value is null)
                {
                    value = new T();
                    m_Context.Value = value;
                }

                return value;
            }
        }
    }

    [HelpKeyword("My.Computer")]
    internal static global::BTSData.My.MyComputer Computer
    {
        [DebuggerHidden]
        get
        {
            return m_ComputerObjectProvider.GetInstance;
        }
    }

    private static readonly ThreadSafeObjectProvider<global::BTSData.My.MyApplication> m_AppObjectProvider = new();

    [HelpKeyword("My.Application")]
    internal static global::BTSData.My.MyApplication Application
    {
        [DebuggerHidden]
        get
        {
            return m_AppObjectProvider.GetInstance;
        }
    }

    private static readonly ThreadSafeObjectProvider<global::Microsoft.VisualBasic.ApplicationServices.User> m_UserObjectProvider = new();

    [HelpKeyword("My.User")]
    internal static global::Microsoft.VisualBasic.ApplicationServices.User User
    {
        [DebuggerHidden]
        get
        {
            return m_UserObjectProvider.GetInstance;
        }
    }

    private static readonly ThreadSafeObjectProvider<MyWebServices> m_MyWebServicesObjectProvider = new();

    [MyGroupCollection("System.Web.Services.Protocols.SoapHttpClientProtocol", "Create__Instance__", "Dispose__Instance__", "")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    internal sealed class MyWebServices
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerHidden]
        public MyWebServices()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerHidden]
        public override bool Equals(object o)
        {
            return base.Equals(RuntimeHelpers.GetObjectValue(o));
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerHidden]
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerHidden]
        internal new System.Type GetType()
        {
            return typeof(MyWebServices);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DebuggerHidden]
        public override string ToString()
        {
            return base.ToString();
        }

        [DebuggerHidden]
        private static T Create__Instance__<T>(T instance) where T : new()
        {
            if (instance is null)
                return new T();

            return instance;
        }

        [DebuggerHidden]
        private void Dispose__Instance__<T>(ref T instance)
        {
            instance = default;
        }
    }

    [HelpKeyword("My.WebServices")]
    internal static MyWebServices WebServices
    {
        [DebuggerHidden]
        get
        {
            return m_MyWebServicesObjectProvider.GetInstance;
        }
    }
}
