using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    static void Run(int frames, params KeyCode[] keys)
    {
        for (int i = 0; i < frames; i++) Engine.Step(Game.Frame, keys);
    }

    [Fact]
    public void RoomsRegisterWithTheRoomsObject()
    {
        Game.Boot(1);
        Run(1);
        var rooms = GameObject.FindGameObjectWithTag("Rooms").GetComponent<RoomTemplates>().rooms;
        Assert.Equal(new[] { "Start Room", "North Room", "South Room" }, rooms.Select(r => r.name));
    }
}
