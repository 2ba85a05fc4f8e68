using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The play scene as the program joins it: LevelMaster loads the level and starts ClassicGame, the
    /// pan lays out the level's letters, a drag over them goes through LineDrawer and Pan to the game.
    /// The level comes from the butterfly word data, the one level source that is not DES-encoded.
    /// </summary>
    public class PlayTests : EngineTest
    {
        // CAT runs across from (0,0) and COW down from (0,0): they share the C. ACT is a bonus word.
        static ButterflyLevel Level()
        {
            var level = new ButterflyLevel { word = "CATOW" };
            level.answerLayout = new AnswerLayout { row = 3, col = 3 };
            level.answerLayout.answers.Add(new AnswerInfo { word = "CAT", firstLetterRow = 0, firstLetterCol = 0, isHorizontal = 1 });
            level.answerLayout.answers.Add(new AnswerInfo { word = "COW", firstLetterRow = 0, firstLetterCol = 0, isHorizontal = 0 });
            level.answers.Add("CAT");
            level.answers.Add("COW");
            level.bonuswords.Add("ACT");
            return level;
        }

        static ClassicGame StartLevel()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            new GameObject("Sound", typeof(AudioSource), typeof(Sound));
            new GameObject("ObjectPool").AddComponent<ObjectPool>();

            DataManager data = AppFacade.Instance.AddManager<DataManager>("DataManager");
            // Level 1 of the list, so that neither first-level guide (levels 0 and 2) takes over the pan.
            data.WordData.butterflyLevelData = new ButterflyLevelData(new List<ButterflyLevel> { Level(), Level() });
            data.LevelData.gameMode = LevelData.GameMode.ButterFly;
            data.LevelData.ButterFlyLevelIndex = 1;

            ClassicGame game = new GameObject("ClassicGame").AddComponent<ClassicGame>();
            game.winDialog.gameObject.SetActive(false);
            game._pan.lineDrawer.gameObject.AddComponent<LineRenderer>();
            LevelMaster master = new GameObject("LevelMaster").AddComponent<LevelMaster>();
            master.gamePtr = game;
            master.userGuide = game._userguid;
            Engine.RunFrames(2);
            return game;
        }

        static PanLetter LetterOf(Pan pan, string letter) => pan.panLettersList.Find(l => l.letter == letter);

        static void Drag(Pan pan, string word)
        {
            for (int i = 0; i < word.Length; i++)
            {
                Input.SetPointer(true, LetterOf(pan, word[i].ToString()).transform.position);
                Engine.RunFrames(1);
            }
            Input.SetPointer(false, LetterOf(pan, word[word.Length - 1].ToString()).transform.position);
            Engine.RunFrames(1);
        }

        [Fact]
        public void ADragOverThePanLettersAnswersTheWordOnTheBoard()
        {
            ClassicGame game = StartLevel();
            Pan pan = game._pan;
            Assert.Equal(new[] { "C", "A", "T", "O", "W" }, pan.panLettersList.ConvertAll(l => l.letter).ToArray());

            Drag(pan, "CAT");

            Word cat = game.GetWordList().Find(w => w.answer == "CAT");
            Word cow = game.GetWordList().Find(w => w.answer == "COW");
            Assert.True(cat.hasFind);
            Assert.All(cat.cellList, c => Assert.True(c.isShown));
            Assert.False(cow.hasFind);
            Assert.Equal(0, AppFacade.Instance.GetDataManager().PlayerData.WordWrongTimes);
        }

        [Fact]
        public void CrossingAnswersShareTheCellOfTheirCommonLetter()
        {
            ClassicGame game = StartLevel();

            List<Word> words = game.GetWordList();
            Assert.Equal(5, game.GetAllCells().Count);
            Assert.Same(words[0].cellList[0], words[1].cellList[0]);
            Assert.Equal(new[] { 0, 0, 0 }, words[0].cellList.ConvertAll(c => c.row).ToArray());
            Assert.Equal(new[] { 0, 1, 2 }, words[1].cellList.ConvertAll(c => c.row).ToArray());
            Assert.Equal(new[] { 0, 0, 0 }, words[1].cellList.ConvertAll(c => c.col).ToArray());
        }

        [Fact]
        public void TheGameCountsABonusWordOnceAndAWrongWordAsWrong()
        {
            ClassicGame game = StartLevel();
            PlayerData player = AppFacade.Instance.GetDataManager().PlayerData;
            int progress = player.ExtraProgress;
            int wrong = 0;
            game.WrongAnswer += () => wrong++;

            game._pan.CheckWord("ACT");
            game._pan.CheckWord("ACT");
            Assert.Equal(progress + 1, player.ExtraProgress);
            Assert.Equal(1, game.bonusWordCount);
            Assert.Equal(0, wrong);

            game._pan.CheckWord("TOW");
            Assert.Equal(1, wrong);
            Assert.Equal(1, player.WordWrongTimes);
            Assert.All(game.GetWordList(), w => Assert.False(w.hasFind));
        }

        [Fact]
        public void FindingEveryAnswerFinishesTheLevel()
        {
            ClassicGame game = StartLevel();
            game._pan.CheckWord("CAT");
            game._pan.CheckWord("COW");
            Engine.RunFrames(1);
            Assert.True(game.IsGameFinish());
        }
    }

    /// <summary>The bonus dictionary: one word tree per word length, looked up case-blind.</summary>
    public class BonusDataTests : EngineTest
    {
        [Fact]
        public void FindsWholeWordsOfTheirLengthButNoPrefixesOrLongerWords()
        {
            var tree = new TSTNode();
            foreach (string w in new[] { "cat", "car", "cab", "dog" })
            {
                tree.Put(w);
            }
            var longer = new TSTNode();
            longer.Put("cart");
            var bonus = new BonusData();
            bonus.AddToWordList(0, tree);
            bonus.AddToWordList(1, longer);

            Assert.True(bonus.IsExitInBonusWords("CAR"));
            Assert.True(bonus.IsExitInBonusWords("dog"));
            Assert.True(bonus.IsExitInBonusWords("Cart"));
            Assert.False(bonus.IsExitInBonusWords("can"));
            Assert.False(bonus.IsExitInBonusWords("cats"));
            Assert.False(bonus.IsExitInBonusWords("ca"));
        }
    }
}
