// Replacement for Chunity's ChuckSubInstance and ChuckIntSyncer: the code runs in Debian's ChucK
// (`chuck --silent`: no sound device, and ChucK time runs faster than real time) beside a companion
// patch that reports the code's global ints on stderr and sets them from lines on stdin.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

public class ChuckSubInstance : MonoBehaviour
{
    Process chuck;
    string folder;
    string[] names;
    // The newest value chuck reported for each global int, written by the reader thread.
    ConcurrentDictionary<string, int> ints;

    public void RunCode(string code)
    {
        names = Regex.Matches(code, @"global\s+int\s+(\w+)").Select(m => m.Groups[1].Value).Distinct().ToArray();
        ints = new ConcurrentDictionary<string, int>();
        folder = Directory.CreateTempSubdirectory("chuck").FullName;
        File.WriteAllText(Path.Combine(folder, "patch.ck"), code);
        File.WriteAllText(Path.Combine(folder, "companion.ck"), Companion());
        chuck = Process.Start(new ProcessStartInfo("chuck", "--silent patch.ck companion.ck")
        {
            WorkingDirectory = folder,
            RedirectStandardInput = true,
            RedirectStandardError = true,
        });
        chuck.ErrorDataReceived += (_, e) => Read(e.Data);
        chuck.BeginErrorReadLine();
        AppDomain.CurrentDomain.ProcessExit += (_, _) => OnDestroy();
    }

    // Reports each global when it changes, checking every ms, and sets one from a "NAME VALUE" line.
    string Companion()
    {
        var report = string.Concat(names.Select(name => $$"""
            global int {{name}};
            fun void report_{{name}}()
            {
                while (true)
                {
                    {{name}} => int last;
                    <<< "{{name}}", last >>>;
                    while ({{name}} == last) 1::ms => now;
                }
            }
            spork ~ report_{{name}}();

            """));
        var set = string.Concat(names.Select(name => $$"""if (name == "{{name}}") value => {{name}};"""));
        return report + $$"""
            ConsoleInput in;
            StringTokenizer words;
            while (true)
            {
                in.prompt("") => now;
                while (in.more())
                {
                    words.set(in.getLine());
                    words.next() => string name;
                    Std.atoi(words.next()) => int value;
                    {{set}}
                }
            }
            """;
    }

    // A report updates its global; anything else chuck says, such as a compile error, is shown.
    void Read(string line)
    {
        var words = line?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words?.Length == 2 && names.Contains(words[0]) && int.TryParse(words[1], out var value))
            ints[words[0]] = value;
        else if (line != null)
            Console.Error.WriteLine(line);
    }

    internal int Get(string name)
    {
        return ints.GetValueOrDefault(name);
    }

    internal void Set(string name, int value)
    {
        chuck.StandardInput.WriteLine(name + " " + value);
    }

    // chuck does not end by itself: it ends with its object and with the program.
    void OnDestroy()
    {
        if (chuck == null)
            return;
        chuck.Kill();
        chuck.WaitForExit();
        chuck = null;
        Directory.Delete(folder, true);
    }
}

public class ChuckIntSyncer : MonoBehaviour
{
    ChuckSubInstance chuck;
    string name;

    public void SyncInt(ChuckSubInstance chuckSubInstance, string variableName)
    {
        chuck = chuckSubInstance;
        name = variableName;
    }

    public int GetCurrentValue()
    {
        return chuck.Get(name);
    }

    public void SetNewValue(int value)
    {
        chuck.Set(name, value);
    }
}
