/*
 * Feeds hand-built server frames to a real TOSNetworkService and checks the state and events
 * GameService derives from them. Each frame is a message-type byte followed by payload bytes.
 * Every payload byte in these tests is one above the value it carries, so 3 means position 2 or
 * role 2. The constructor replays a game start, so each test begins with players A, B and C at
 * positions 0 to 2 under game mode 1.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class GameMessageTests
{
    private readonly TOSNetworkService network_;
    private readonly GameService game_;
    /// <summary>
    /// Kept as a field so the tests can use Assert.Same to check that the game state holds these
    /// exact mode and role instances.
    /// </summary>
    private readonly GameRules rules_ = new GameRules();

    // The network and game services built as StandardServiceLocator builds them, with rules of one
    // game mode and four roles, and a game of three named players started through the network.
    public GameMessageTests()
    {
        SharedInfoProfile profile = ScriptableObject.CreateInstance<SharedInfoProfile>();
        network_ = new TOSNetworkService(profile, new BMG.ServiceLogger("Network"));
        game_ = new GameService(network_, new BMG.ServiceLogger("GameService"));

        rules_.GameModes[1] = new GameMode { Id = 1 };
        for (int id = 1; id <= 4; id++)
        {
            rules_.Roles[id] = new Role { Id = id };
        }
        game_.SetGameRules(rules_);

        // A payload of 2 selects game mode 1, which is why mode 1 is added to the rules above.
        Receive(Server.MessageType.PickNames, 2);
        Receive(Server.MessageType.NamesAndPositions, 1, 'A');
        Receive(Server.MessageType.NamesAndPositions, 2, 'B');
        Receive(Server.MessageType.NamesAndPositions, 3, 'C');
    }

    /// <summary>
    /// Each int is cast to a byte, so values above 255 wrap.
    /// </summary>
    private void Receive(Server.MessageType type, params int[] payload)
    {
        List<byte> frame = new List<byte> { (byte)type };
        foreach (int b in payload)
        {
            frame.Add((byte)b);
        }
        network_.ProcessMessages(frame.ToArray());
    }

    [Fact]
    public void WhoDiedAndHowMarksThePlayerDeadWithItsRoleAndKillers()
    {
        PlayerDeathInfo died = null;
        game_.OnPlayerDied += info => died = info;

        // position 2, role 2, not lynched, killers 1 and 4
        Receive(Server.MessageType.WhoDiedAndHow, 3, 3, 1, 2, 5);

        Player player = game_.ActiveGameState.Players[2];
        Assert.Same(rules_.GameModes[1], game_.ActiveGameState.GameMode);
        Assert.Equal("C", player.Name);
        Assert.False(player.IsAlive);
        Assert.True(game_.ActiveGameState.Players[0].IsAlive);
        Assert.Same(rules_.Roles[2], player.CurrentRole);
        Assert.Same(player, died.Player);
        Assert.False(died.WasLynched);
        Assert.Equal(new List<int> { 1, 4 }, died.How);
    }

    [Fact]
    public void OtherMafiaGivesEachListedPlayerItsRole()
    {
        // position 0 with role 3, position 2 with role 4
        Receive(Server.MessageType.OtherMafia, 1, 4, 3, 5);

        List<Player> players = game_.ActiveGameState.Players;
        Assert.Same(rules_.Roles[3], players[0].CurrentRole);
        Assert.Null(players[1].CurrentRole);
        Assert.Same(rules_.Roles[4], players[2].CurrentRole);
    }
}
