/*
 * Runs a Python script stored as an encrypted resource whenever the BEETLE command is invoked. On
 * the first run, it reads the resource string, base64-decodes and decrypts it, then compiles it.
 * The compiled code and its script instance are cached in fields, so later runs skip decoding.
 * Runs that reach execution bind the active document to the script first.
 */
using System;
using Rhino;
using Rhino.Commands;
using Rhino.Geometry;
using Rhino.Input;
using Rhino.Input.Custom;
using System.Runtime.InteropServices;
using System.Resources;
using System.Reflection;
using Rhino.Runtime;
using System.Security.Cryptography;
using System.Reflection.Emit;
using System.IO;

[System.Runtime.InteropServices.Guid("e301f7b7-3a44-4c87-cda8-56361821b634")]
[CommandStyle(Style.ScriptRunner)]
public class Command_BEETLE : Command
{
  public override string EnglishName { get { return "BEETLE"; } }

  protected override Result RunCommand(RhinoDoc doc, RunMode mode)
  {
    CompilerPlugin.LoadLibraries();

    // Compilation is attempted only while the cache is empty, so a compile that returned null is
    // retried on the next run.
    if (m_compiledCode == null)
    {
      ResourceManager resources = new ResourceManager("ScriptCode", Assembly.GetExecutingAssembly());
      string text = resources.GetString("BEETLE");
      text = DecryptString(text);
      m_script = PythonScript.Create();
      m_compiledCode = m_script.Compile(text);
    }

    if (m_compiledCode == null)
    {
      RhinoApp.WriteLine("The script code for {0} could not be retrieved or compiled.", EnglishName);
      return Result.Failure;
    }

    m_script.ScriptContextDoc = doc;
    // Setting __name__ to "__main__" lets code under the script's main guard execute.
    m_script.SetVariable("__name__", "__main__");
    m_compiledCode.Execute(m_script);

    return Result.Success;
  }

  /// <summary>Decrypts text using the Rijndael algorithm</summary>
  private string DecryptString(string text)
  {
    if (text == null)
      throw new ArgumentNullException("text");
    if (text.Length == 0)
      return string.Empty;
    byte[] buffer = System.Convert.FromBase64String(text);
    RijndaelManaged rmanaged = new RijndaelManaged();
    rmanaged.KeySize = 128;
    rmanaged.BlockSize = 128;
    Guid guid = new Guid("e301f7b7-3a44-4c87-cda8-56361821b634");
    // Key and IV are the same 16 GUID bytes, which fits the 128-bit key and block sizes set above.
    rmanaged.Key = guid.ToByteArray();
    rmanaged.IV = guid.ToByteArray();
    rmanaged.Mode = CipherMode.CBC;
    rmanaged.Padding = PaddingMode.PKCS7;
    ICryptoTransform transform = rmanaged.CreateDecryptor();
    byte[] decryptedBytes = transform.TransformFinalBlock(buffer, 0, buffer.Length);
    return System.Text.Encoding.UTF8.GetString(decryptedBytes);
  }

  /// <summary>Python script compiled code for this command</summary>
  private PythonCompiledCode m_compiledCode;

  /// <summary>Python script instance for this command</summary>
  private PythonScript m_script;
}
