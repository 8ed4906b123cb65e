/*
 * Runs a simple in-game file browser whose static path and selection are shared with FileManager.
 * Start opens the working directory, and both directory changes read the new listing before
 * DrawDirectoryList rebuilds the content view. That method clones the text template once per
 * entry, directories first and flagged as such. Confirmfile hides the panel and copies the
 * selected file into musicPath or dataPath, depending on isMusic, which must be set before
 * confirming.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class FileChooser : MonoBehaviour
{
    /// <summary>
    /// These are static so FileManager can read and write them directly.
    /// </summary>
    public static string currentPath = string.Empty;
    public static string currentSelectFile = string.Empty;

    public static string musicPath = string.Empty;
    public static string dataPath = string.Empty;


    public string[] files;
    public string[] directories;
    public GameObject contentView;

    public Text text;
    public Text DirLabel;

    public static FileChooser instance;
    /// <summary>
    /// Selects which of musicPath and dataPath Confirmfile fills.
    /// </summary>
    public static bool isMusic;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    public void ChangeDirectoryParent()
    {
        // Moves one level up, then relists and redraws just as ChangeDirectory does.
        currentPath = Directory.GetParent(currentPath).ToString();

        DirLabel.text = currentPath;

        directories = Directory.GetDirectories(currentPath);
        files = Directory.GetFiles(currentPath);

        DrawDirectoryList();
    }

    public void ChangeDirectory(string fileName)
    {
        // The folder is read before currentPath moves, so one that can't be read leaves the browser
        // where it was.
        string path = currentPath + "/" + fileName;

        directories = Directory.GetDirectories(path);
        files = Directory.GetFiles(path);

        currentPath = path;
        DirLabel.text = currentPath;

        DrawDirectoryList();
    }

    void Start()
    {
        currentPath = Directory.GetCurrentDirectory();

        directories = Directory.GetDirectories(currentPath);
        files = Directory.GetFiles(currentPath);

        DrawDirectoryList();
    }

    void DrawDirectoryList()
    {

        // Destroy takes effect at the end of the frame, so childCount stays fixed while this loop
        // runs and every old row is removed.
        for (int i = 0; i < contentView.transform.childCount; ++i)
        {
            Destroy(contentView.transform.GetChild(i).gameObject);
        }
        RectTransform rt = contentView.GetComponent<RectTransform>();

        Vector2 size = rt.sizeDelta;
        // The content height is 60 at the top, plus 20 per row, plus 20 at the bottom. Three
        // directories and five files give 60 + 160 + 20 = 240.
        size.y = 60 + 20 * (directories.Length + files.Length) + 20;
        rt.sizeDelta = size;


        DirLabel.text = currentPath;

        int i_off = 0;

        foreach (string temp in directories)
        {
            Text btn = Instantiate(text) as Text;
            // Only directory rows are flagged, so FileManager navigates on them and selects on the
            // rest.
            btn.gameObject.GetComponent<FileManager>().isDirectory = true;
            // Removes currentPath and one separator to leave the bare name: "/a/b/c" under "/a/b"
            // becomes "c".
            btn.text = temp.Substring((currentPath).Length + 1);
            btn.transform.parent = contentView.transform;

            Vector2 pos = btn.rectTransform.localPosition;
            pos.x = 10;
            // i_off carries on into the files loop, so file rows continue below the directory
            // rows.
            pos.y = 60 + 20 * (i_off++);
            btn.rectTransform.localPosition =  pos;
        }


        foreach (string temp in files)
        {
            Text btn = Instantiate(text) as Text;
            btn.text = temp.Substring((currentPath).Length+1);
            btn.transform.parent = contentView.transform;

            Vector2 pos = btn.rectTransform.localPosition;
            pos.x = 10;
            pos.y = 60 + 20 * (i_off++);
            btn.rectTransform.localPosition = pos;
        }
    }

    public void CloseMenu()
    {
        gameObject.SetActive(false);
    }

    public void Confirmfile()
    {
        gameObject.SetActive(false);

        if(isMusic)
        {
            musicPath = currentSelectFile;
        }
        else
        {
            dataPath = currentSelectFile;
        }
    }
    void Update()
    {
    }
}
