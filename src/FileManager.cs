/*
 * Sits on each row that FileChooser clones. Clicking a directory row enters that folder, and
 * clicking a file row shows its name in the object named FileLabel and stores its full path as the
 * shared selection.
 */
using UnityEngine;
using UnityEngine.UI;


public class FileManager : MonoBehaviour
{
    GameObject fileLabel;
    public bool isDirectory;

    void Start()
    {
        fileLabel = GameObject.Find("FileLabel");
    }

    void Update()
    {

    }

    public void CurrentItemSelect()
    {
        Text text = gameObject.GetComponent<Text>();

        if (isDirectory)
        {
            FileChooser.instance.ChangeDirectory(text.text);
        }
        else
        {
            fileLabel.GetComponent<Text>().text = text.text;
            FileChooser.currentSelectFile = FileChooser.currentPath + "/" + text.text;
        }
    }
}
