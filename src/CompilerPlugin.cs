using System;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using System.Resources;
using Rhino.Runtime;
using System.Security.Cryptography;
using System.Reflection.Emit;

/// <summary>
/// This class represents the Rhino plugin that gets loaded
/// </summary>
public class CompilerPlugin : Rhino.PlugIns.PlugIn
{
  protected override Rhino.PlugIns.LoadReturnCode OnLoad(ref string errorMessage)
  {
    string rc = "";
    if (!String.IsNullOrEmpty(rc))
    {
      RhinoApp.WriteLine(rc);
    }
    return Rhino.PlugIns.LoadReturnCode.Success;
  }

  /// <summary>
  /// Static, so the flag is shared by all commands that call LoadLibraries.
  /// </summary>
  private static bool librariesLoaded;

  /// <summary>
  /// Runtime safeguard to load referenced assemblies
  /// </summary>
  internal static void LoadLibraries()
  {
    if (librariesLoaded)
    {
      return;
    }

    // Set once and never cleared, so every later call returns at the check above for the rest of
    // the session.
    librariesLoaded = true;
  }
}
