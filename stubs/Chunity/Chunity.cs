// Replacement for Chunity's ChuckSubInstance and ChuckIntSyncer: the code runs in Debian's ChucK
// (`chuck --silent`, with no sound device) beside a companion patch that reports the code's global
// ints on stderr, sets them from lines on stdin and lets ChucK time run only with the frames.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;

public class ChuckSubInstance : MonoBehaviour
{
    Process chuck;
    string folder;
    string[] names;
    // The newest value chuck reported for each global int, written by the reader thread.
    ConcurrentDictionary<string, int> ints;
    AutoResetEvent frameDone;

    public void RunCode(string code)
    {
        names = Regex.Matches(code, @"global\s+int\s+(\w+)").Select(m => m.Groups[1].Value).Distinct().ToArray();
        ints = new ConcurrentDictionary<string, int>();
        frameDone = new AutoResetEvent(false);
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
    // Reading stdin blocks the whole VM, so ChucK time stands still until a "frame SECONDS" line.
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
        var set = string.Concat(names.Select(name => $$"""if (name == "{{name}}") Std.atoi(value) => {{name}};"""));
        return report + $$"""
            FileIO input;
            input.open("/dev/stdin", FileIO.READ);
            StringTokenizer words;
            while (true)
            {
                words.set(input.readLine());
                words.next() => string name;
                words.next() => string value;
                if (name == "frame")
                {
                    Std.atof(value)::second => now;
                    <<< "frame", "" >>>;
                }
                {{set}}
            }
            """;
    }

    // A report updates its global and "frame" ends a frame (as chuck's end does, so that no frame
    // waits for it); anything else chuck says, such as a compile error, is shown.
    void Read(string line)
    {
        var words = line?.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (line == null || line.Trim() == "frame")
            frameDone.Set();
        else if (words.Length == 2 && names.Contains(words[0]) && int.TryParse(words[1], out var value))
            ints[words[0]] = value;
        else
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

    // As Unity's audio keeps pace with its frames, each frame runs the patch for the frame's time
    // and waits until chuck has reported what changed in it.
    void Update()
    {
        chuck.StandardInput.WriteLine("frame " + Time.deltaTime.ToString(CultureInfo.InvariantCulture));
        frameDone.WaitOne();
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
