using System;
using System.IO;
using System.Reflection;
using NUnit.Framework;

namespace gsr2.Tests
{
    /// <summary>
    /// Makes a Form1 and a temporary folder for each test, and reaches Form1's private members.
    /// </summary>
    public abstract class FormTestBase
    {
        const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        protected string root;
        Form1 form;

        [SetUp]
        public void MakeFolder()
        {
            root = Path.Combine(Path.GetTempPath(), "gsr2test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(root);
        }

        [TearDown]
        public void RemoveFolder()
        {
            if (form != null)
                form.Dispose();
            form = null;
            Directory.Delete(root, true);
        }

        protected Form1 NewForm()
        {
            form = new Form1();
            return form;
        }

        protected string Dir(string name)
        {
            return Directory.CreateDirectory(Path.Combine(root, name)).FullName;
        }

        protected static void Write(string dir, string name, string text)
        {
            File.WriteAllText(Path.Combine(dir, name), text);
        }

        protected static object Call(object target, string name, params object[] args)
        {
            try
            {
                return target.GetType().GetMethod(name, Any).Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        protected static T Get<T>(object target, string name)
        {
            return (T)target.GetType().GetField(name, Any).GetValue(target);
        }
    }
}
