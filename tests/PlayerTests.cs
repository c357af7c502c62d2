/*
 * Tests of the player actor. Each test builds a bare level with Level, places its enemies beside
 * the player, and then drives the player only through the shared button and frame helpers. The
 * tests check the player's animation, position, health and level, and the active save that kills
 * and experience write to. Hit measures one attack as the enemy's health before a press minus its
 * health 40 frames later, so any other damage in those frames counts too.
 */
using UnityEngine;
using Xunit;

public class PlayerTests : World
{
    // A level of the player alone at x 0, with whatever else the test builds beside it
    static PlayerActor Level()
    {
        LevelsManager.Instance.currentLevel = LevelsManager.Instance.levels[0];
        Scenes.LevelBase(-10, 100, 0);
        return Find<PlayerActor>("Player");
    }

    // The damage that one attack of the player deals to the enemy
    static int Hit(string button, Enemy enemy)
    {
        int health = enemy.Health;
        Press(button);
        // The 40 frames also become the gap between attacks, which the combo test shows is too
        // long for them to chain.
        Step(40);
        return health - enemy.Health;
    }

    [Fact]
    public void ThePlayerWalksOnTheAxesWithVerticalMovementScaled()
    {
        PlayerActor player = Level();
        Step(2);
        Hold("Horizontal", 20);
        Assert.Equal("Run", Animation(player));
        // One frame after release the player has gone 4 units, 0.2 a frame over the 20 frames
        // held.
        Step();
        Assert.Equal(4f, player.Position.x, 1);
        Hold("Vertical", 20);
        Step();
        // The player starts at y -2, and its vertical travel is the same 4 units scaled by
        // verticalMoveRatio, so a ratio of 0.5 would end at y 0.
        Assert.Equal(-2 + 4 * player.verticalMoveRatio, player.Position.y, 1);
        Assert.Equal("Idle", Animation(player));
    }

    [Fact]
    public void ItsHitsKillAnEnemyBesideItAndTheKillLevelsItUpAsTheStatsMenuShows()
    {
        PlayerActor player = Level();
        // At x 2 on the player's line, within reach of its attack.
        MeleeTribesman melee = Scenes.Melee("Melee", new Vector3(2, -2, 0));
        player.GodMode = true;
        Step(2);
        Assert.Equal(10, Hit("Attack", melee));
        // Once Unity destroys the tribesman it compares equal to null, which ends the loop early.
        for (int i = 0; i < 5 && melee != null; i++)
        {
            Hit("Attack", melee);
        }
        Assert.True(melee == null);
        // The one kill gives enough experience for level 2, and that level brings one free skill
        // point.
        Assert.Equal(2, player.Level);
        Assert.Equal(1, SaveDataManager.ActiveSave.freeSkillPoints);
        Load("Level Map");
        // The stats menu on the map reads the same save.
        Press("M_Stats");
        Assert.Equal("Level 2\nPoints: 1", Find<StatsMenu>().playerStats.text);
    }

    [Fact]
    public void ALightLightHeavyChainLandsTheSpinAttackComboAndALapsedChainDoesNot()
    {
        PlayerActor player = Level();
        CaveTroll troll = Scenes.Troll("Troll", new Vector3(2, -2, 0));
        Scenes.Field(troll, "maxHealth", 1000);
        player.GodMode = true;
        Step(2);
        // Each attack follows the last one once its hit is over
        Press("Attack");
        Step(16);
        Press("Attack");
        Step(16);
        // Taken after the two light hits, so only the heavy one is measured.
        int health = troll.Health;
        Press("HeavyAttack");
        Assert.Equal("Spin Attack", Animation(player));
        Step(40);
        Assert.Equal(30, health - troll.Health);
        Hit("Attack", troll);
        Hit("Attack", troll);
        // The two Hit calls space the presses 40 frames apart rather than 16, and 30 more frames
        // pass, so the heavy attack stands alone and deals its plain 20.
        Step(30);
        Assert.Equal(20, Hit("HeavyAttack", troll));
    }

    [Fact]
    public void BashDoesNothingUntilUnlocked()
    {
        PlayerActor player = Level();
        Step(2);
        Press("Bash");
        Assert.Equal("Idle", Animation(player));
        player.BashUnlocked = true;
        Press("Bash");
        Assert.Equal("Bash Attack", Animation(player));
    }

    [Fact]
    public void RageDoublesTheDamageOnlyWhenUnlockedAndFull()
    {
        PlayerActor player = Level();
        StoneGolem golem = Scenes.Golem("Golem", new Vector3(2, -2, 0));
        // High enough that the golem survives every hit.
        Scenes.Field(golem, "maxHealth", 1000);
        player.GodMode = true;
        player.RageModeUnlocked = true;
        Step(2);
        // Unlocked with an empty meter, then full but locked, then both
        Press("Rage");
        Assert.Equal(10, Hit("Attack", golem));
        player.RageModeUnlocked = false;
        // Fills the meter while Rage is locked.
        player.RageFull();
        Press("Rage");
        Assert.Equal(10, Hit("Attack", golem));
        player.RageModeUnlocked = true;
        Press("Rage");
        // Double the plain 10.
        Assert.Equal(20, Hit("Attack", golem));
    }

    [Fact]
    public void AnEnemyHurtsAndKnocksItBackUnlessInGodMode()
    {
        PlayerActor player = Level();
        CaveTroll troll = Scenes.Troll("Troll", new Vector3(3, -2, 0));
        player.GodMode = true;
        Step(2);
        // In god mode the first fist attack lands over the next 60 frames with no loss of health.
        StepUntil(() => Animation(troll) == "Fist Attack");
        Step(60);
        Assert.Equal(100, player.Health);
        player.GodMode = false;
        StepUntil(() => player.Health < 100);
        // The troll's first blow without god mode costs 6.
        Assert.Equal(94, player.Health);
        Assert.Equal("Hit", Animation(player));
        float x = player.Position.x;
        Step(3);
        // The product is negative only when the player moved to the side away from the troll.
        Assert.True((player.Position.x - x) * (troll.Position.x - x) < 0, "knocked away from the troll");
    }

    [Fact]
    public void AtNoHealthItDiesAndTheEnemiesNoLongerSeeIt()
    {
        PlayerActor player = Level();
        // Low enough that the tribesman's first blows kill the player.
        Scenes.Field(player, "maxHealth", 4);
        MeleeTribesman melee = Scenes.Melee("Melee", new Vector3(2, -2, 0));
        Step(2);
        StepUntil(() => player.Health <= 0);
        Assert.Equal("Death", Animation(player));
        Assert.True(player.IsDead && !player.IsAlive());
        // Held for the rest of the test and never released.
        Input.Hold("Horizontal");
        for (int i = 0; i < 300; i++)
        {
            Step();
            // A dead player draws no attack from the tribesman on any of the 300 frames.
            Assert.Equal("Idle", Animation(melee));
        }
        Assert.Equal("Death", Animation(player));
    }

    [Fact]
    public void ExperienceLevelsItUpByTheHeuristicWithASkillPointALevel()
    {
        PlayerActor player = Level();
        Step(2);
        // Level 1 needs 2, level 2 needs 5
        player.GainExperience(6);
        Assert.Equal(2, player.Level);
        // Level 1 takes 2 of the 6, leaving 4 at level 2.
        Assert.Equal(4, player.Experience);
        player.GainExperience(1);
        Assert.Equal(3, player.Level);
        // 4 plus 1 meets level 2's need of 5 exactly, leaving 0 at level 3.
        Assert.Equal(0, player.Experience);
        Assert.Equal(2, SaveDataManager.ActiveSave.freeSkillPoints);
        Assert.Equal(3, SaveDataManager.ActiveSave.level);
    }

    [Fact]
    public void ItsMaxHealthDamageAndSpeedFollowTheSavesLevels()
    {
        // Set before the player is built, so it reads them when it starts.
        SaveDataManager.ActiveSave.healthLevel = 5;
        SaveDataManager.ActiveSave.damageLevel = 5;
        SaveDataManager.ActiveSave.speedLevel = 5;
        PlayerActor player = Level();
        StoneGolem golem = Scenes.Golem("Golem", new Vector3(2, -2, 0));
        player.GodMode = true;
        Step(2);
        // 150, against the 100 of a fresh save.
        Assert.Equal(150, player.Health);
        Assert.Equal(15, Hit("Attack", golem));
        float x = player.Position.x;
        Hold("Horizontal", 10, -1);
        Step();
        // 3 units to the left in 10 frames, 0.3 a frame against the 0.2 of the walking test.
        Assert.Equal(-3f, player.Position.x - x, 1);
    }
}
