/*
 * Loads a scene by build index or by name, blocking or asynchronously according to LoadAsynchron.
 * CurrentLevel reloads the loaded scene by its index and takes precedence over the other fields.
 * Otherwise a non-empty LevelName takes precedence over LevelInt.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : ActionBase 
{
    public string LevelName;

    public int LevelInt;

    public bool CurrentLevel;

    public bool LoadAsynchron;

	protected override bool Execute()
    {
        if (CurrentLevel)
        {
            Load(Application.loadedLevel);
        }
        else
        {
            if (String.IsNullOrEmpty(LevelName))
            {
                Load(LevelInt);
            }
            else
            {
                Load(LevelName);
            }
        }

        return true;
	}

    void Load(int levelNumber)
    {
        if (LoadAsynchron)
        {
            // The returned AsyncOperation is dropped, so nothing waits for or reports progress.
            SceneManager.LoadSceneAsync(levelNumber);
        }
        else
        {
            SceneManager.LoadScene(levelNumber);
        }
    }

    void Load(string name)
    {
        if (LoadAsynchron)
        {
            SceneManager.LoadSceneAsync(name);
        }
        else
        {
            SceneManager.LoadScene(name);
        }
    }
}
