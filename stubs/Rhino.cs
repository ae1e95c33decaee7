// A plain stand-in for Rhino and its SDK (RhinoCommon), which can't run or be had here: only what the
// plug-in uses. Python is handed on to IronPython. Main is the host: it loads the plug-in, then runs the
// commands named on standard input, one a line.
using System;
using System.Linq;
using System.Reflection;
using IronPython.Hosting;
using Microsoft.Scripting;
using Microsoft.Scripting.Hosting;
using Rhino.Commands;
using Rhino.PlugIns;

namespace Rhino
{
  public static class RhinoApp
  {
    /// <summary>
    /// Writes to standard output in this stub, whereas Rhino's RhinoApp.WriteLine writes to the
    /// Rhino command-line history.
    /// </summary>
    public static void WriteLine(string message) { Console.WriteLine(message); }
    public static void WriteLine(string format, object arg) { Console.WriteLine(format, arg); }

    static void Main(string[] args)
    {
      Type[] types = Assembly.LoadFrom(args[0]).GetTypes();
      string errorMessage = "";
      PlugIn plugIn = (PlugIn)Activator.CreateInstance(types.First(t => t.IsSubclassOf(typeof(PlugIn))));
      Console.WriteLine(plugIn.OnLoad(ref errorMessage));
      var commands = types.Where(t => t.IsSubclassOf(typeof(Command)))
        .Select(t => (Command)Activator.CreateInstance(t)).ToDictionary(c => c.EnglishName);
      RhinoDoc doc = new RhinoDoc();
      for (string name; (name = Console.ReadLine()) != null;)
      {
        if (commands.TryGetValue(name.Trim(), out Command command))
          Console.WriteLine(command.RunCommand(doc, RunMode.Interactive));
        else
          Console.WriteLine("Unknown command: " + name);
      }
    }
  }

  public class RhinoDoc
  {
    static uint s_count;
    public uint RuntimeSerialNumber { get; } = ++s_count;
  }

  namespace Commands
  {
    public enum Result { Success, Failure }
    public enum RunMode { Interactive }
    public enum Style { ScriptRunner }

    public class CommandStyleAttribute : Attribute
    {
      /// <summary>
      /// The style argument is dropped in this stub, whereas Rhino's attribute keeps it in its
      /// Styles property.
      /// </summary>
      public CommandStyleAttribute(Style style) { }
    }

    public abstract class Command
    {
      public abstract string EnglishName { get; }
      protected internal abstract Result RunCommand(RhinoDoc doc, RunMode mode);
    }
  }

  namespace PlugIns
  {
    public enum LoadReturnCode { Success }

    public abstract class PlugIn
    {
      protected internal virtual LoadReturnCode OnLoad(ref string errorMessage) { return LoadReturnCode.Success; }
    }
  }

  namespace Runtime
  {
    public class PythonScript
    {
      static readonly ScriptEngine s_engine = Python.CreateEngine();
      static readonly ScriptScope s_scriptContext = Python.CreateModule(s_engine, "scriptcontext");
      internal readonly ScriptScope Scope = s_engine.CreateScope();

      public static PythonScript Create() { return new PythonScript(); }

      /// <summary>Null when the text does not compile.</summary>
      public PythonCompiledCode Compile(string script)
      {
        try { return new PythonCompiledCode(s_engine.CreateScriptSourceFromString(script, SourceCodeKind.Statements).Compile()); }
        catch (SyntaxErrorException) { return null; }
      }

      public RhinoDoc ScriptContextDoc { set { s_scriptContext.SetVariable("doc", value); } }

      public void SetVariable(string name, object value) { Scope.SetVariable(name, value); }
    }

    public class PythonCompiledCode
    {
      readonly CompiledCode m_code;
      internal PythonCompiledCode(CompiledCode code) { m_code = code; }
      public void Execute(PythonScript script) { m_code.Execute(script.Scope); }
    }
  }

  namespace Geometry { internal class Placeholder { } }
  namespace Input { internal class Placeholder { } }
  namespace Input.Custom { internal class Placeholder { } }
}
