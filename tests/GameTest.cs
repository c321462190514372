/*
 * Base class for the game tests. Each test builds a Commands host that prints into its own buffer
 * and starts a game through Scenes.Start. It then runs command lines one by one, failing on any
 * printed "error:" and, on Dispose, on any exception the engine recorded. Parallel runs are turned
 * off because the engine state the helpers read is static.
 */
using System;
using System.IO;
using StandIn;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the host's scenes and plays the host's commands. A test fails when a
/// script threw.
/// </summary>
public abstract class GameTest : IDisposable
{
    readonly StringWriter printed = new StringWriter();
    readonly Commands commands;

    protected GameTest() => commands = new Commands(printed);

    protected static void Start(int? mission) => Scenes.Start(mission);

    protected void Run(params string[] lines)
    {
        foreach (var line in lines)
        {
            // Clearing first makes the error check and Get see only this line's output.
            printed.GetStringBuilder().Clear();
            commands.Run(line);
            Assert.DoesNotContain("error:", printed.ToString());
        }
    }

    protected string Get(string obj, string member)
    {
        Run("get \"" + obj + "\" " + member);
        // Takes the text after the first " = " of the reply, with the trailing newline trimmed.
        return printed.ToString().TrimEnd('\r', '\n').Split(" = ", 2)[1];
    }

    protected static GameObject Object(string name) => Engine.Find(name);
    protected static T Find<T>(string name) => Engine.Find(name).GetComponent<T>();
    protected static bool Active(string name) => Engine.Find(name).activeSelf;
    protected static bool Trigger(string name, string trigger) => Find<Animator>(name).GetBool(trigger);
    protected static bool Printed(string line) => Engine.Output.Contains(line);

    public void Dispose() => Assert.Empty(Engine.Exceptions);
}
