using System;
using System.IO;
using System.Reflection;
using Player;

/// <summary>A run of the player in a fresh save folder, driven by commands as a person would.</summary>
public class Play
{
    public readonly string Save;
    public readonly Game Game;
    public string Screen;

    public Play(string platform = "IPhonePlayer", string save = null, Action<Options> setup = null)
    {
        Save = save ?? Path.Combine(Path.GetTempPath(), "play-" + Guid.NewGuid().ToString("N"));
        var options = new Options { Platform = platform, Save = Save };
        setup?.Invoke(options);
        ForgetGameState();
        Game = new Game(options);
        Screen = Game.Start();
    }

    /// <summary>A new process begins without the game's singletons (state, profile, config, career, ...).</summary>
    public static void ForgetGameState()
    {
        foreach (var type in typeof(MITETORState).Assembly.GetTypes())
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic))
                if (field.Name == "instance" || field.Name == "current") field.SetValue(null, null);
    }

    /// <summary>A loopback port that nothing listens on.</summary>
    public static int FreePort()
    {
        var free = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        free.Start();
        int port = ((System.Net.IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        return port;
    }

    public string Do(params string[] commands)
    {
        foreach (var command in commands) Screen = Game.Run(command);
        return Screen;
    }
}
