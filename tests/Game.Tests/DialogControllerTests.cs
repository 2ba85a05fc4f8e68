/*
 * Checks DialogController's stack of dialogs in a scene built by hand. BuildScene adds a Sound
 * object and registers a KeyEventManager before creating the controller. It then fills the
 * controller's baseDialogs, one slot per DialogType value, with inactive Canvas-bearing dialogs
 * for Pause and Shop only. The first test shows Pause, Shop and Pause again, then closes Shop
 * through a wired close button and expects Pause back on top. The second test checks that a
 * CanvasGroup set as togetherCanvas passes no click to its buttons while any dialog is still open.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>DialogController stacks dialogs: a new one hides the one below, and closing it shows that one again.</summary>
    public class DialogControllerTests : EngineTest
    {
        /// <summary>
        /// Makes an inactive GameObject named after the type, with a Canvas and a Dialog of that
        /// type, as a prefab would be before the controller shows it.
        /// </summary>
        static Dialog Prefab(DialogType type)
        {
            var go = new GameObject(type.ToString());
            go.SetActive(false);
            go.AddComponent<Canvas>();
            Dialog dialog = go.AddComponent<Dialog>();
            dialog.dialogType = type;
            return dialog;
        }

        static DialogController BuildScene()
        {
            new GameObject("Sound").AddComponent<Sound>();
            AppFacade.Instance.AddManager<KeyEventManager>("KeyEventManager");
            DialogController controller = new GameObject("DialogController").AddComponent<DialogController>();
            // An empty array, so no dialog type is treated as static in these tests.
            controller.staticDialogTypes = new DialogType[0];
            // Indexed by the enum's int value. Every slot but Pause and Shop stays null, so no
            // other type has a dialog to show here.
            controller.baseDialogs = new Dialog[Enum.GetValues(typeof(DialogType)).Length];
            controller.baseDialogs[(int)DialogType.Pause] = Prefab(DialogType.Pause);
            controller.baseDialogs[(int)DialogType.Shop] = Prefab(DialogType.Shop);
            return controller;
        }

        [Fact]
        public void AStackedDialogHidesTheOneBelowAndItsCloseButtonShowsThatOneAgain()
        {
            DialogController controller = BuildScene();
            DialogController.instance.ShowDialog(DialogType.Pause);
            Dialog pause = controller.current;
            DialogController.instance.ShowDialog(DialogType.Shop);
            Dialog shop = controller.current;
            // Showing Pause again while Shop is on top neither replaces Shop nor adds a third
            // entry: the asserts below expect Shop current and a count of 2.
            DialogController.instance.ShowDialog(DialogType.Pause);
            // Two frames let the controller's frame-driven show and hide work run before the state
            // is read.
            Engine.RunFrames(2);

            Assert.NotSame(pause, shop);
            Assert.Same(shop, controller.current);
            Assert.False(pause.gameObject.activeSelf);
            Assert.Equal(2, controller.dialogs.Count);

            // The close button as the dialog prefabs wire it.
            Button close = new GameObject("CloseButton").AddComponent<Button>();
            close.transform.SetParent(shop.transform, false);
            // The click goes through EventSystem like a player's tap and reaches shop.CloseButton
            // through the listener.
            close.onClick.AddListener(shop.CloseButton);
            EventSystem.Click(close.gameObject);
            Engine.RunFrames(2);

            Assert.False(shop.IsShowing());
            Assert.Same(pause, controller.current);
            Assert.True(pause.gameObject.activeSelf && pause.IsShowing());
            // After the close, only Pause is left in the stack.
            Assert.Single(controller.dialogs);
        }

        [Fact]
        public void TheSharedCanvasIgnoresClicksUntilTheLastDialogCloses()
        {
            DialogController controller = BuildScene();
            // The canvas is set after BuildScene and before any dialog shows.
            controller.togetherCanvas = new GameObject("TogetherCanvas").AddComponent<CanvasGroup>();
            Button play = new GameObject("PlayButton").AddComponent<Button>();
            play.transform.SetParent(controller.togetherCanvas.transform, false);
            int clicks = 0;
            play.onClick.AddListener(() => clicks++);

            DialogController.instance.ShowDialog(DialogType.Pause);
            DialogController.instance.ShowDialog(DialogType.Shop);
            Engine.RunFrames(2);
            // This click comes while two dialogs are open. The close that follows still leaves
            // Pause open, so the second click is ignored too and clicks stays 0.
            EventSystem.Click(play.gameObject);
            controller.CloseCurrentDialog();
            Engine.RunFrames(2);
            EventSystem.Click(play.gameObject);
            Assert.Equal(0, clicks);

            // Closing the last dialog makes the shared canvas take clicks again, so exactly one of
            // the three clicks counts.
            controller.CloseCurrentDialog();
            Engine.RunFrames(2);
            EventSystem.Click(play.gameObject);
            Assert.Equal(1, clicks);
        }
    }
}
