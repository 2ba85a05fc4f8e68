// The level scenes' objects beyond their root components, as their scene files hold them: the skin of the skill
// buttons (blank art) with the SkinAttacher of each skinned button, the pan's line renderer, and the win dialog,
// which waits inactive until the level is won, with its flying coin and the rows of the friends passed.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

static class PlayScene
{
    /// <summary>The skin: a SkinManager whose inactive children are the skinned objects, named as SkinHelper names
    /// them, each with the components and the child paths that the skinned components read.</summary>
    public static GameObject Skin()
    {
        var root = new GameObject("Skin");
        root.SetActive(false);
        root.AddComponent<SkinManager>();
        foreach (string hint in new[] { SkinHelper.NormalHintName, SkinHelper.SecificHintName, SkinHelper.MultiHintName })
        {
            Transform skin = Child(root.transform, hint, typeof(Button), typeof(Animator));
            Child(skin, SkinHelper.NormalHintRemainCountTextPath, typeof(Text));
            Child(skin, SkinHelper.NormalHint_CostTextPath, typeof(Text));
            Child(skin, SkinHelper.HintImagePath);
            Child(skin, SkinHelper.LockImagePath);
            Child(skin, SkinHelper.NormalHintHalfTimeText, typeof(Text));
        }
        Transform shuffle = Child(root.transform, SkinHelper.ShuffleSkillName, typeof(Button), typeof(Animator));
        Child(shuffle, SkinHelper.HintImagePath);
        Child(shuffle, SkinHelper.LockImagePath);
        foreach (Transform skin in root.transform) skin.gameObject.SetActive(false);
        return root;
    }

    /// <summary>The object at path under parent, made with the given components where it is missing.</summary>
    static Transform Child(Transform parent, string path, params Type[] components)
    {
        foreach (string name in path.Split('/'))
        {
            Transform child = parent.Find(name);
            if (child == null)
            {
                child = new GameObject(name).transform;
                child.SetParent(parent, false);
            }
            parent = child;
        }
        foreach (Type t in components) parent.gameObject.AddComponent(t);
        return parent;
    }

    /// <summary>Gives the skill buttons their skins, points the guide at the game's pan and hint, and adds the parts
    /// that the level scene's objects carry.</summary>
    public static void Wire(GameObject pool, GameObject board, GameObject master)
    {
        // A cell's letter has its own animator, which the cell stops once the letter has flown in.
        pool.GetComponent<ObjectPool>().cellPrefab.letterText.gameObject.AddComponent<Animator>();

        var skills = board.GetComponent<SkillManager>();
        Attach(skills._normalHint, SkinHelper.NormalHintName);
        Attach(skills._specificHint, SkinHelper.SecificHintName);
        Attach(skills._multiHint, SkinHelper.MultiHintName);
        Attach(skills._ShuffleSkill, SkinHelper.ShuffleSkillName);

        var game = board.GetComponent<BaseGame>();
        var guide = master.GetComponent<UserGuide>();
        guide._pan = Linked(guide._pan, game._pan);
        guide.multiHint = Linked(guide.multiHint, skills._multiHint);

        game._pan.lineDrawer.gameObject.AddComponent<LineRenderer>();
        // One praise effect per combo from two to seven, hidden until a combo shows it.
        Compliment compliment = board.GetComponent<ComboManager>()._compliment;
        foreach (string praise in new[] { "Good", "Great", "Excellent", "Amazing", "Unbelievable", "Outstanding" })
        {
            var effect = new GameObject(praise);
            effect.transform.SetParent(compliment.transform, false);
            effect.SetActive(false);
            compliment.comboEffect.Add(effect);
        }
        if (game is ClassicGame classic)
        {
            classic.winDialog.gameObject.AddComponent<Canvas>();
            // The coin that flies from the win dialog to the balance after a sub-world's last level.
            classic.winDialog.rubyFly.AddComponent<RubyFly>();
            // The friends passed: four rows (a friend's score, photo and rank) on the strip that slides, 200 apart.
            winFriendComp friends = classic.winDialog._winFriendComp;
            friends.winInfoList = new winInfoScripts[4];
            for (int i = 0; i < friends.winInfoList.Length; i++)
            {
                friends.winInfoList[i] = Child(friends.header, "winInfo" + i, typeof(winInfoScripts)).GetComponent<winInfoScripts>();
                friends.winInfoList[i].transform.localPosition = new Vector3(i * 200, 0, 0);
            }
            classic.winDialog.gameObject.SetActive(false);
        }
    }

    /// <summary>The scene's object in place of a blank placeholder of the same kind, which goes.</summary>
    static T Linked<T>(T placeholder, T target) where T : Component
    {
        if (placeholder != null) UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
        return target;
    }

    /// <summary>A skinned button: its attacher names its skin, and its sale widget sits on it and asks it.</summary>
    static void Attach(MonoBehaviour skinned, string prefabName)
    {
        var attacher = skinned.gameObject.AddComponent<SkinAttacher>();
        typeof(SkinAttacher).GetField("m_prefabName", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(attacher, prefabName);
        skinned.gameObject.AddComponent<AnimationStatus>();
        if (skinned is HintBase hint)
        {
            hint._hintHalfComp = Linked(hint._hintHalfComp, hint.gameObject.AddComponent<HintHalfComp>());
            hint._hintHalfComp._hintBase = Linked(hint._hintHalfComp._hintBase, hint);
        }
    }
}
