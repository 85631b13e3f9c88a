// Plays Unity's part for the game's scripts: builds each scene's objects as the scene would hold
// them, calls Awake, Start and Update, and turns typed commands into taps.
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Stands in for the engine when the game's scripts run: each public method rebuilds a scene's
/// objects by hand and then reports what shows. Open loads a scene by name and gives it a root
/// object. Add and AddButton grow children along slash paths under that root. Wire fills the
/// script's fields by finding descendants with the same names. Begin then sends Awake and Start, so
/// the objects must exist and be wired before it runs. Click, Wait and Screen then drive the open
/// scene by button name, by seconds of Update and by a printed tree.
/// </summary>
public class Game
{
    private static readonly Color32 white = new Color32(255, 255, 255, 255);

    // The first scene: one object with the game's managers, and an EventSystem.
    public Game()
    {
        Application.Quit();
        GameObject game = new GameObject("Game");
        game.AddComponent<SceneController>();
        game.AddComponent<DataController>();
        game.AddComponent<AdmobAds>();
        game.AddComponent<Purchaser>();
        new GameObject("EventSystem").AddComponent<EventSystem>();
        // Begin runs DataController's Awake here, which loads the questions and builds the
        // PracticeTests array that Practice checks its level against.
        Begin();
    }

    // The Tests scene's level button N.
    public void Practice(int level)
    {
        DataController dataController = UnityEngine.Object.FindObjectOfType<DataController>();
        // PracticeTests holds one test per 20 road signs, so 100 signs give levels 0 to 4. Level 5
        // only prints the message and opens nothing.
        if (level < 0 || level >= dataController.dataResults.PracticeTests.Length)
        {
            Console.WriteLine("There is no level " + level + ".");
            return;
        }
        // This is set before the scene opens, so it is already in place when Begin runs the
        // script's Awake and Start.
        dataController.CurrentTest = level;
        GameObject root = Open("PracticeTest");
        root.AddComponent<AudioSource>();
        PracticeTest test = root.AddComponent<PracticeTest>();
        Add<Text>("txtQuestion", root);
        Add<Text>("txtDesc", root);
        Add<Image>("imgQuestion", root);
        // All four answer buttons call the same handler. What tells them apart is the object that
        // Click selects just before it invokes the listener.
        AddAnswers(root, test.CheckQuestion);
        GameObject status = Add<Image>("panelStatus", root).gameObject;
        status.AddComponent<Animation>();
        Add<Text>("txtTitle", status);
        Add<Text>("txtDesc", status);
        Add<Image>("imgIcon", status);
        GameObject slider = Add<Transform>("panelSlider", root).gameObject;
        // Forty markers, named "0" to "39", one for each of the 40 question slots in TestData.
        for (int i = 0; i < 40; i++)
        {
            Add<Image>(i.ToString(), slider);
        }
        Add<Transform>("panelModel", root).gameObject.SetActive(false);
        AddButton("btnNext", root, test.NextQuestion).gameObject.SetActive(false);
        AddButton("btnQuit", root, test.QuitTest);
        // Depth-first search matters here: root/txtDesc was added before panelStatus/txtDesc, so a
        // field named txtDesc gets the root's one.
        Wire(test);
        Begin();
    }

    // The timed quiz scene. The score panel comes first, so while it shows, its rows take the taps.
    public void Quiz()
    {
        GameObject root = Open("TimedQuiz");
        root.AddComponent<AudioSource>();
        TimedQuiz quiz = root.AddComponent<TimedQuiz>();
        GameObject score = Add<Transform>("panelScore", root).gameObject;
        score.SetActive(false);
        Add<Text>("txtScore", score);
        Add<Text>("txtTimeLeft", score);
        Add<Text>("txtStatus", score);
        // The path makes three nested objects, one for each segment.
        Add<Transform>("Scroll View/Viewport/Content", score);
        Add<Text>("txtQuestion", root);
        Add<Image>("imgQuestion", root);
        AddAnswers(root, quiz.CheckQuestion);
        // These empty handlers give Click a real, tappable button that does nothing.
        AddButton("btnQuestionCounter", root, () => { });
        AddButton("btnTimer", root, () => { });
        Button close = AddButton("btnClose", root, quiz.QuitQuiz);
        // The variable is declared first so the lambda can capture it and reach the button once it
        // is assigned.
        Button back = null;
        back = AddButton("btnReturn", root, () =>
        {
            quiz.SetButtonsToDefault();
            score.SetActive(true);
            back.gameObject.SetActive(false);
            close.gameObject.SetActive(true);
        });
        back.gameObject.SetActive(false);

        // The Prefabs holder starts hidden, so Show skips the row template and everything under
        // it.
        GameObject prefabs = Add<Transform>("Prefabs", root).gameObject;
        prefabs.SetActive(false);
        GameObject row = Add<Button>("prefab", prefabs).gameObject;
        row.AddComponent<Image>();
        Add<Text>("txtQuestion", row);
        Add<Image>("imgStatus", row);
        Add<Text>("imgQuestionOrder/txtOrder", row);
        Wire(quiz);
        Begin();
    }

    // A tap on the active, interactable button of that name; false when there is none.
    public bool Click(string name)
    {
        // Buttons are searched root by root, and within each root in hierarchy order. The first
        // name match wins, so an earlier object shadows a later one with the same name.
        Button button = SceneManager.GetActiveScene().GetRootGameObjects().SelectMany(root => root.GetComponentsInChildren<Button>()).FirstOrDefault(b => b.name == name);
        if (button == null || !button.interactable)
        {
            return false;
        }
        // Selecting the button before invoking lets a shared handler see which button was tapped.
        EventSystem.current.SetSelectedGameObject(button.gameObject);
        button.onClick.Invoke();
        return true;
    }

    // One Update a second.
    public void Wait(int seconds)
    {
        // Each Update then counts as one whole second. Wait(3) sends three rounds, and zero or a
        // negative number sends none.
        Time.deltaTime = 1;
        for (int i = 0; i < seconds; i++)
        {
            foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
            {
                // BroadcastMessage reaches the root and every object under it.
                root.BroadcastMessage("Update");
            }
        }
    }

    // The active scene, then each active Text and each Image that the scripts coloured or gave a sprite.
    public string Screen()
    {
        StringBuilder screen = new StringBuilder("[" + SceneManager.GetActiveScene().name + "]\n");
        foreach (GameObject root in SceneManager.GetActiveScene().GetRootGameObjects())
        {
            Show(root.transform, root.name, screen);
        }
        return screen.ToString();
    }

    private static void Show(Transform shown, string path, StringBuilder screen)
    {
        // An inactive object hides its whole subtree, even children that are active themselves.
        if (!shown.gameObject.activeSelf)
        {
            return;
        }
        Text text = shown.GetComponent<Text>();
        if (!string.IsNullOrEmpty(text?.text))
        {
            screen.AppendLine(path + ": " + text.text);
        }
        Image image = shown.GetComponent<Image>();
        // A plain white image with no sprite is skipped. Otherwise the line shows the colour, then
        // the sprite's name, which is blank when there is none.
        if (image != null && (image.sprite != null || !image.color.Equals(white)))
        {
            screen.AppendLine(path + ": " + image.color + " " + image.sprite?.name);
        }
        for (int i = 0; i < shown.childCount; i++)
        {
            // Paths grow one segment at a time, for example "TimedQuiz/panelAnswers/0".
            Show(shown.GetChild(i), path + "/" + shown.GetChild(i).name, screen);
        }
    }

    private static GameObject Open(string scene)
    {
        SceneManager.LoadScene(scene);
        // Each scene gets its own EventSystem, which Click reaches through EventSystem.current.
        new GameObject("EventSystem").AddComponent<EventSystem>();
        return new GameObject(scene);
    }

    // Makes the objects of a path such as "a/b" under the parent, and gives the last one a T.
    private static T Add<T>(string path, GameObject parent) where T : Component, new()
    {
        // Each segment always makes a new object, so calling Add("a/b") twice gives two separate
        // objects named a.
        foreach (string name in path.Split('/'))
        {
            GameObject child = new GameObject(name);
            child.transform.SetParent(parent.transform);
            parent = child;
        }
        // Every GameObject already has a Transform, so Add<Transform> only builds the path. For
        // other types the existing component is reused.
        return parent.GetComponent<T>() ?? parent.AddComponent<T>();
    }

    private static Button AddButton(string name, GameObject parent, Action onClick)
    {
        Button button = Add<Button>(name, parent);
        button.gameObject.AddComponent<Image>();
        Add<Text>("Text", button.gameObject).text = name;
        button.onClick.AddListener(onClick);
        return button;
    }

    private static void AddAnswers(GameObject root, Action onClick)
    {
        GameObject answers = Add<Transform>("panelAnswers", root).gameObject;
        for (int i = 0; i < 4; i++)
        {
            AddButton(i.ToString(), answers, onClick);
        }
    }

    // Fills the script's fields from the objects of the same name, as the scene's inspector does.
    private static void Wire(MonoBehaviour script)
    {
        foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
        {
            // Only descendants are searched, not the script's own object.
            Transform found = Find(script.transform, field.Name);
            if (found != null)
            {
                // A GameObject field gets the found object itself. Any other field gets the
                // component of its type, which overwrites whatever value the field already held.
                field.SetValue(script, field.FieldType == typeof(GameObject) ? found.gameObject : (object)found.gameObject.GetComponent(field.FieldType));
            }
        }
    }

    private static Transform Find(Transform parent, string name)
    {
        for (int i = 0; i < parent.childCount; i++)
        {
            Transform child = parent.GetChild(i);
            Transform found = child.name == name ? child : Find(child, name);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    // Awake, then Start, on every object of the active scene, as Unity does when a scene opens.
    private static void Begin()
    {
        // The roots are read once, so root objects created during Awake receive no Start.
        GameObject[] roots = SceneManager.GetActiveScene().GetRootGameObjects();
        foreach (GameObject root in roots)
        {
            root.BroadcastMessage("Awake");
        }
        // Every object gets Awake before any object gets Start.
        foreach (GameObject root in roots)
        {
            root.BroadcastMessage("Start");
        }
    }
}
