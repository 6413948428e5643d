/*
 * Two seconds after the level starts, activates the fleeing thief and its locator and shows a
 * message for three seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TheafRunAwayAlarm: MonoBehaviour {

    public GameObject ActiveTheaf, ActiveTheafLocator, message;
	void Start () {
        StartCoroutine("TheafRunAway");
	}

    IEnumerator TheafRunAway()
    {
        yield return new WaitForSeconds(2);
        ActiveTheaf.SetActive(true);
        ActiveTheafLocator.SetActive(true);
        // Every branch starts the same message and only the log line differs by scene; any scene
        // not listed, later levels included, takes the last branch.
        if (Application.loadedLevelName.Equals("FirstLevel"))
        {
            Debug.Log("Level First Theaf Run Away Capture Him");
            StartCoroutine("TheafRunAwayMessage");
        }
        else if (Application.loadedLevelName.Equals("SecondLevel"))
        {
            Debug.Log("Level Second Theaf Run Away Capture Him");
            StartCoroutine("TheafRunAwayMessage");
        }
        else if (Application.loadedLevelName.Equals("ThirdLevel"))
        {
            Debug.Log("Level Three Theaf Run Away Capture Him");
            StartCoroutine("TheafRunAwayMessage");
        }
        else if (Application.loadedLevelName.Equals("FourthLevel"))
        {
            Debug.Log("Level Fourth Theaf Run Away Capture Him");
            StartCoroutine("TheafRunAwayMessage");
        }
        else if (Application.loadedLevelName.Equals("FifthLevel"))
        {
            Debug.Log("Level Fifth Theaf Run Away Capture Him");
            StartCoroutine("TheafRunAwayMessage");
        }
        else
        {
            Debug.Log("Level Six Theaf Run Away Capture Him");
            StartCoroutine("TheafRunAwayMessage");
        }
    }

    IEnumerator TheafRunAwayMessage()
    {
        // The message stays up for three seconds of scaled time, so pausing holds it on screen.
        message.SetActive(true);
        yield return new WaitForSeconds(3);
        message.SetActive(false);
    }
}
