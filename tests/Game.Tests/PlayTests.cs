using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The play scene as the program joins it: LevelMaster loads the classic level and starts ClassicGame,
    /// the pan lays out the level's letters, a drag over them goes through LineDrawer and Pan to the game.
    /// The level is built here, its word fields DES-encoded as the word library ships them.
    /// </summary>
    public class PlayTests : EngineTest
    {
        // CAT runs across from (0,0) and COW down from (0,0): they share the C. ACT is a bonus word.
        static ClassicWordLib WordLib()
        {
            var layout = new AnswerLayout { row = 3, col = 3 };
            layout.answers.Add(new AnswerInfo { word = "CAT", firstLetterRow = 0, firstLetterCol = 0, isHorizontal = 1 });
            layout.answers.Add(new AnswerInfo { word = "COW", firstLetterRow = 0, firstLetterCol = 0, isHorizontal = 0 });
            var level = new ClassicGameLevel
            {
                word = DESEncrypt.DesEncrypt(DESEncrypt.Key, "CATOW"),
                answers = DESEncrypt.DesEncrypt(DESEncrypt.Key, "CAT|COW"),
                bonusWords = DESEncrypt.DesEncrypt(DESEncrypt.Key, "ACT"),
                answerLayout = DESEncrypt.DesEncrypt(DESEncrypt.Key, Newtonsoft.Json.JsonConvert.SerializeObject(layout)),
                cellType = 1,
            };
            var subWorld = new SubWorld();
            // Level 0 of two, so that finishing it moves on within the sub-world.
            subWorld.gamelevellist.Add(level);
            subWorld.gamelevellist.Add(level);
            var world = new World();
            world.subworldlist.Add(subWorld);
            var lib = new ClassicWordLib();
            lib.worldlist.Add(world);
            return lib;
        }

        static ClassicGame StartLevel()
        {
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            new GameObject("Sound", typeof(AudioSource), typeof(Sound));
            new GameObject("ObjectPool").AddComponent<ObjectPool>();
            DialogController dialogs = new GameObject("DialogController").AddComponent<DialogController>();
            dialogs.baseDialogs = new Dialog[0];
            dialogs.staticDialogTypes = new DialogType[0];

            AppFacade.Instance.AddManager<DownLoadManager>("DownloadManager");
            AppFacade.Instance.AddManager<SceneLoadManager>("SceneLoadManager");
            AppFacade.Instance.AddManager<AdManager>("AdManager");
            AppFacade.Instance.AddManager<EventQuestManager>("EventQuestManager");
            DataManager data = AppFacade.Instance.AddManager<DataManager>("DataManager");
            data.WordData.wordLib = WordLib();
            data.LevelData.gameMode = LevelData.GameMode.Classic;
            // Past the first butterfly level, so that its catch guide (butterfly level 0) does not take over the pan.
            data.LevelData.ButterFlyLevelIndex = 1;

            ClassicGame game = new GameObject("ClassicGame").AddComponent<ClassicGame>();
            game.winDialog.gameObject.SetActive(false);
            game._pan.lineDrawer.gameObject.AddComponent<LineRenderer>();
            LevelMaster master = new GameObject("LevelMaster").AddComponent<LevelMaster>();
            master.gamePtr = game;
            master.userGuide = game._userguid;
            // The scene wires every LevelMaster field (hints, guide) to its one LevelMaster; the blank ones the
            // stand-in made would each start a copy of the level whose pan takes the same drags.
            foreach (MonoBehaviour mb in Object.FindObjectsOfType<MonoBehaviour>())
                foreach (FieldInfo f in mb.GetType().GetFields())
                    if (f.FieldType == typeof(LevelMaster)) f.SetValue(mb, master);
            foreach (LevelMaster copy in Object.FindObjectsOfType<LevelMaster>())
                if (copy != master) Object.DestroyImmediate(copy.gameObject);
            Engine.RunFrames(2);
            return game;
        }

        static PanLetter LetterOf(Pan pan, string letter) => pan.panLettersList.Find(l => l.letter == letter);

        [Fact]
        public void ADragOverThePanLettersAnswersTheWordOnTheBoard()
        {
            ClassicGame game = StartLevel();
            Pan pan = game._pan;
            Assert.Equal(new[] { "C", "A", "T", "O", "W" }, pan.panLettersList.ConvertAll(l => l.letter).ToArray());

            Drag(pan, "CAT", 1);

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
            // A replay of level 0 with level 1 unlocked: finishing the frontier level also reads the butterfly
            // config, which comes from the shipped asset bundles.
            AppFacade.Instance.AddManager<DataManager>("DataManager").LevelData.UnlockedLevel = 1;
            ClassicGame game = StartLevel();
            game._pan.CheckWord("CAT");
            game._pan.CheckWord("COW");
            Engine.RunFrames(1);
            Assert.True(game.IsGameFinish());
            LevelData levelData = AppFacade.Instance.GetDataManager().LevelData;
            Assert.Equal(1, levelData.CurrentLevel);

            Engine.RunFrames(60);
            Assert.True(game.winDialog.gameObject.activeSelf);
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
