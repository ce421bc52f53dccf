using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    [Fact]
    public void ShellHealStopsAtTheCapAndIgnoresNegativeHeals()
    {
        Engine.scenes[0] = () =>
        {
            GameObject warrior = new GameObject("Warrior");
            Character character = warrior.AddComponent<Character>();
            typeof(Character).GetField("healthBar", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(character, new GameObject("HealthBar"));
            typeof(Character).GetField("shieldBar", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(character, warrior.AddComponent<Animator>());
        };
        Engine.Load(0);
        Engine.Frame();
        Character c = Engine.Find("Warrior").GetComponent<Character>();
        c.HealShell(2);
        Assert.Equal(1f, c.Shell);
        c.HealShell(-0.5f);
        Assert.Equal(1f, c.Shell);
    }
}
