/*
 * Plays the built level through Level.Play and checks each character's puzzle from the player's
 * side. Answer types a word into the prompt. Solve walks to the next closed door, answers and
 * waits, so a test reaches a later character by solving the earlier ones in order. Asserts read
 * positions, scales and last-frame triggers straight from the level's objects.
 */
using UnityEngine;
using Xunit;

// Jobs 4 to 8 on the example's own level, played with keys as a player would press them.
public class LevelTests
{
    // Opens the prompt, types the word a key at a time and presses Return.
    private static void Answer(Level level, string word)
    {
        // Takes 2 + 2 × letters frames, which is 12 for DANCE. Each letter is released for a
        // frame, because a key held on the frame before doesn't count as pressed down. The letters
        // must be uppercase KeyCode names.
        level.Play("1 Tab");
        foreach (char letter in word)
        {
            level.Play("1 " + letter);
            level.Play("1");
        }
        level.Play("1 Return");
    }

    // Walks right to the next door, answers the character before it and waits out its opening.
    private static void Solve(Level level, string word)
    {
        level.Play("180 RightArrow");
        Answer(level, word);
        level.Play("420");
    }

    private static string[] Triggers(GameObject thing)
    {
        return thing.GetComponent<Animator>().Triggers.ToArray();
    }

    [Fact]
    public void DancingOpensTheMusiciansDoorAndThePlayerDancesFrozen()
    {
        var level = Level.Build();
        level.Play("180 RightArrow");
        // The player is stopped at 5.0, a unit short of the musicians' door at x = 6.
        Assert.Equal(5.0f, level.Player.transform.position.x, 2);
        Answer(level, "DANCE");
        // Right arrow is held for this second, yet the player stays at 5.0 and dances. Meanwhile
        // the door, which started at y = 1.0, has risen to between 1.2 and 1.3.
        level.Play("60 RightArrow");
        Assert.InRange(level.Events.musiciansDoor.transform.position.y, 1.2f, 1.3f);
        Assert.Equal(5.0f, level.Player.transform.position.x, 2);
        Assert.Equal(new[] { "isDancing" }, Triggers(level.Player));
        level.Play("360");
        level.Play("60 RightArrow");
        // Later the player passes 6.5, the right edge of the door's 1x1 box.
        Assert.True(level.Player.transform.position.x > 6.5f);
    }

    [Fact]
    public void AHugSinksTheBabysDoorAndTheBabyTurnsHappyInTheLastThreeSeconds()
    {
        var level = Level.Build();
        Solve(level, "DANCE");
        level.Play("180 RightArrow");
        Answer(level, "CUDDLE");
        // One second after the answer, the door is under 0.5 and the baby has no trigger. 180
        // frames later, four seconds in, the baby shows isHappy.
        level.Play("60");
        Assert.True(level.Events.cryBabyDoor.transform.position.y < 0.5f);
        Assert.Equal(new[] { "isHugging" }, Triggers(level.Player));
        Assert.Equal(7.0f, level.Player.transform.position.x, 2);
        Assert.Empty(Triggers(level.Events.cryBaby));
        level.Play("180");
        Assert.Equal(new[] { "isHappy" }, Triggers(level.Events.cryBaby));
    }

    [Fact]
    public void WaterOpensTheValveGrowsTheGardenAndRaisesTheForestDoor()
    {
        var level = Level.Build();
        Solve(level, "DANCE");
        Solve(level, "HUG");
        level.Play("180 RightArrow");
        Answer(level, "WATER");
        // Checked 30, 90 and 330 frames after the answer: the valve is open at 0.5 s and the
        // garden is growing at 1.5 s. At 5.5 s the valve is closed and the door is above 4.0.
        level.Play("30");
        Assert.Equal(new[] { "isWaterOpen" }, Triggers(level.Events.forestValve));
        Assert.Empty(Triggers(level.Events.forestGarden));
        Assert.Equal(new[] { "isHugging" }, Triggers(level.Player));
        Assert.Equal(10.5f, level.Player.transform.position.x, 2);
        level.Play("60");
        Assert.Equal(new[] { "isForestGrowing" }, Triggers(level.Events.forestGarden));
        level.Play("240");
        Assert.Equal(new[] { "isWaterClose" }, Triggers(level.Events.forestValve));
        Assert.True(level.Events.forestDoor.transform.position.y > 4.0f);
    }

    [Fact]
    public void HealingTheElephantRaisesItsDoorAndItTurnsHealthyInTheLastSecond()
    {
        var level = Level.Build();
        Solve(level, "DANCE");
        Solve(level, "HUG");
        Solve(level, "OPEN");
        level.Play("180 RightArrow");
        Answer(level, "BANDAGE");
        level.Play("60");
        Assert.Equal(new[] { "isHugging" }, Triggers(level.Player));
        Assert.Empty(Triggers(level.Events.elephant));
        // This check comes 310 frames, about 5.2 seconds, after the answer.
        level.Play("250");
        Assert.Equal(new[] { "isElephantHealthy" }, Triggers(level.Events.elephant));
        Assert.True(level.Events.elephantDoor.transform.position.y > 2.0f);
    }

    [Fact]
    public void QuestionMarksShowNearAnUnsolvedCharacterAndSmilesWhileItsOpeningPlays()
    {
        var level = Level.Build();
        Transform questions = level.Events.questionMarks.transform;
        Transform smiles = level.Events.smiles.transform;
        // At x = 0 the question marks have zero scale. Two seconds of walking right bring them to
        // full scale over the musicians at x = 4.5.
        level.Play("30");
        Assert.Equal(0.0f, questions.localScale.x);
        level.Play("120 RightArrow");
        Assert.Equal(1.0f, questions.localScale.x);
        Assert.Equal(4.5f, questions.position.x);
        float pulse = questions.GetChild(1).localScale.x;
        level.Play("30");
        Assert.NotEqual(pulse, questions.GetChild(1).localScale.x);

        Answer(level, "SING");
        // Half a second after SING the marks hide and the smiles show; six seconds later the
        // smiles hide.
        level.Play("30");
        Assert.Equal(0.0f, questions.localScale.x);
        Assert.Equal(1.0f, smiles.localScale.x);
        level.Play("360");
        Assert.Equal(0.0f, smiles.localScale.x);
    }

    [Fact]
    public void ASolvedCharacterDoesNotAskAgain()
    {
        var level = Level.Build();
        Solve(level, "DANCE");
        // The solved door stands at 2.5, 1.5 above its start, and a repeated answer leaves it
        // there.
        Assert.Equal(0.0f, level.Events.questionMarks.transform.localScale.x);
        Answer(level, "DANCE");
        Assert.True(level.Validator.WrongPrompt.enabled);
        level.Play("60");
        Assert.Equal(2.5f, level.Events.musiciansDoor.transform.position.y, 2);
    }

    [Fact]
    public void WithinTheMusiciansRangeTheirWordsWinOverANearerCharacters()
    {
        var level = Level.Build();
        // Past the musicians' door, half a unit from the baby and two and a half from the musicians.
        level.Player.transform.position = new Vector3(7.0f, 1.0f, 0.0f);
        Answer(level, "HUG");
        Assert.True(level.Validator.WrongPrompt.enabled);
        // The refused HUG leaves the baby's door at exactly 1.0, while DANCE from the same spot
        // raises the musicians' door.
        level.Play("60");
        Assert.Equal(1.0f, level.Events.cryBabyDoor.transform.position.y);
        Answer(level, "DANCE");
        level.Play("60");
        Assert.True(level.Events.musiciansDoor.transform.position.y > 1.2f);
    }
}
