/*
 * Runs the host on the built plug-in as a child process, feeds it two BEETLE lines, and compares
 * everything it prints.
 */
using System;
using System.Diagnostics;
using Xunit;

public class HostTests
{
  [Fact]
  public void LoadsThePlugInAndRunsBeetleTwice()
  {
    var start = new ProcessStartInfo("dotnet", "RhinoCommon.dll Program.dll")
    {
      WorkingDirectory = AppContext.BaseDirectory,
      RedirectStandardInput = true,
      RedirectStandardOutput = true,
    };
    using Process host = Process.Start(start)!;
    host.StandardInput.Write("BEETLE\nBEETLE\n");
    // Closing input makes the host's ReadLine return null, which ends its loop so ReadToEnd can
    // finish.
    host.StandardInput.Close();
    string output = host.StandardOutput.ReadToEnd();
    host.WaitForExit();

    string run = "BEETLE ran in document 1\nSuccess\n";
    Assert.Equal("Success\n" + run + run, output.Replace("\r\n", "\n"));
  }
}
