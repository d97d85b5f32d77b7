/*
 * Packs a source folder into one key-protected file inside the target folder, reads back that
 * file's entry list and then unpacks it into the same target folder. The second encryptTools
 * instance shares only the key and the paths with the first; it lists the entries first and is
 * then switched to mode 2 to unpack. Each stage goes through Step, which records a step result and
 * a module log line, so Main stops with exit code 1 at the first failure.
 */
using System;
using System.Collections.Generic;
using System.IO;
using dranovex;
using dranovex.log;

/// <summary>
/// Packs a folder with encryptTools, lists the packed file, unpacks it into a second folder and
/// writes each step to the "example" module log.
/// </summary>
class Program
{
    static int Main(string[] args)
    {
        if (args.Length < 2)
        {
            Console.WriteLine("usage: example.exe <folder to pack> <folder to unpack into>");
            return 2;
        }
        string source = Path.GetFullPath(args[0]);
        string target = Path.GetFullPath(args[1]);
        string packed = Path.Combine(target, new DirectoryInfo(source).Name + ".pack");
        // The trailing "/" matters: FileTests shows that create_more_folder creates only the part
        // before the last separator.
        file_tool.create_more_folder(target + "/");
        List<log_module.logStepMsg> steps = new List<log_module.logStepMsg>();

        encryptTools pack = new encryptTools();
        pack.addFileList(file_tool.get_folder_file_by_bean(source), source);
        pack.setKey("example");
        pack.setExtend("packed by the example");
        // Mode 1 packs, and mode 2, set further down, unpacks; startTask acts on whichever mode is
        // set.
        pack.g_encrypt_or_decode = 1;
        pack.setFileInfo(target, packed);
        if (!Step(steps, pack.startTask(), "pack " + source + " into " + packed, pack.g_last_error_msg))
        {
            return 1;
        }

        encryptTools unpack = new encryptTools();
        unpack.setKey("example");
        if (!Step(steps, unpack.decodeGetFileList(packed), "list " + packed, unpack.g_last_error_msg))
        {
            return 1;
        }
        foreach (file_tool.file_bean entry in unpack.g_filelist)
        {
            Console.WriteLine((entry.isFolder ? "folder " : "file   ") + entry.fullpath + (entry.isFolder ? "" : " (" + entry.size + " bytes)"));
        }

        unpack.g_encrypt_or_decode = 2;
        unpack.setFileInfo(target, packed);
        if (!Step(steps, unpack.startTask(), "unpack into " + target, unpack.g_last_error_msg))
        {
            return 1;
        }

        Console.WriteLine(log_module.logStepMsgToJson(steps));
        Console.WriteLine("log: " + log_module.g_log_save_folder + "/example/");
        return 0;
    }

    /// <summary>
    /// Returns ok unchanged so each call site can stop at once; the error text is recorded only
    /// when ok is false.
    /// </summary>
    static bool Step(List<log_module.logStepMsg> steps, bool ok, string action, string error)
    {
        steps.Add(ok ? log_module.successStep(action) : log_module.failStep(action, error));
        log_module.add_log("example", ok ? "_INFO_" : "_ERROR_", action + (ok ? "" : ": " + error));
        return ok;
    }
}
