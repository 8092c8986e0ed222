using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
    // One start of the game as the player stand-in starts it (AppLoader, frames, typed commands), against the
    // in-process server, in a data folder whose CreditHttpConfig points at it, with its own save folder.
    public class GameRun
    {
        public static readonly string Root = ServerFixture.Root();
        public readonly string Save;
        public string Out = "";

        public GameRun(string save = null)
        {
            Save = save ?? Path.Combine(Path.GetTempPath(), "gamerun_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Save);
        }

        // A save folder after a first run's login: a new user of its own on the server.
        public static GameRun LoggedIn()
        {
            var run = new GameRun();
            run.Play("wait 6", "click CreditLoginPanel/m_BtnLogin", "wait 2");
            return run;
        }

        public GameRun CopyFrom(string save)
        {
            foreach (var f in Directory.GetFiles(save)) File.Copy(f, Path.Combine(Save, Path.GetFileName(f)), true);
            return this;
        }

        // Runs the player with these commands (quit at the end); fails on an error in the log or a refused command.
        public string Play(params string[] commands) => PlayAllowing(null, commands);

        public string PlayAllowing(string allowed, params string[] commands)
        {
            var psi = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, StandardOutputEncoding = Encoding.UTF8, StandardInputEncoding = new UTF8Encoding(false) };
            foreach (var a in new[] { Path.Combine(AppContext.BaseDirectory, "Player.dll"), ServerFixture.DataPath, Save }) psi.ArgumentList.Add(a);
            using (var p = Process.Start(psi))
            {
                var err = p.StandardError.ReadToEndAsync();
                p.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
                p.StandardInput.Close();
                var o = p.StandardOutput.ReadToEndAsync();
                Assert.True(p.WaitForExit(120000), "the player did not end");
                Out = o.Result + err.Result;
            }
            var bad = Out.Split('\n').Where(l => (l.Contains("[Error]") || l.Contains("Exception") || l.StartsWith("! ")) && (allowed == null || !l.Contains(allowed))).ToList();
            Assert.True(bad.Count == 0, "unexpected error in the run:\n" + string.Join("\n", bad) + "\n---- output:\n" + Out);
            return Out;
        }

        // The latest shown value of an object (path or its end) in the output or a section of it, e.g. "\"金豆:300\"".
        public string Shown(string path, string text = null)
        {
            text = text ?? Out;
            var m = Regex.Matches(text, @"^\+ (?:\S*/)?" + Regex.Escape(path) + @" (.*)$", RegexOptions.Multiline);
            Assert.True(m.Count > 0, path + " was never shown\n" + Out);
            return m[m.Count - 1].Groups[1].Value.TrimEnd('\r');
        }

        public long Num(string path, string text = null) => long.Parse(Regex.Match(Shown(path, text), @"-?\d+").Value);

        public string Section(string from, string to = null)
        {
            int i = Out.IndexOf("> " + from);
            Assert.True(i >= 0, "no command " + from + "\n" + Out);
            int j = to == null ? -1 : Out.IndexOf("> " + to, i + 1);
            return j < 0 ? Out.Substring(i) : Out.Substring(i, j - i);
        }

        public JsonNode Json(string name) => JsonNode.Parse(File.ReadAllText(Path.Combine(Save, name)));

        public void Edit(string name, Action<JsonNode> edit)
        {
            var j = Json(name);
            edit(j);
            File.WriteAllText(Path.Combine(Save, name), j.ToJsonString());
        }

        // Puts balls (level, x, y pairs) into the saved scene, as the game itself saves them.
        public void Balls(params int[] lxy)
        {
            Edit("GameData.json", j =>
            {
                var a = new JsonArray();
                for (int i = 0; i < lxy.Length; i += 3)
                    a.Add(new JsonObject { ["level"] = lxy[i], ["posVec"] = lxy[i + 1] + ".0000," + lxy[i + 2] + ".0000,0.0000", ["rotVec"] = "0.0000,0.0000,0.0000" });
                j["lstBall"] = a;
            });
        }

        public static string[] Table(string name) => File.ReadAllLines(Path.Combine(Root, "src", "Resources", "Table", name + ".txt"));
    }
}
