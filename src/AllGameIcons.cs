/*
 * Swaps each icon image for a randomly picked sprite once a second, in a coroutine that
 * ChangeRandomIcons starts and StopChangingIcons ends; Awake publishes the instance through a
 * static field.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This cycles the cross-promotion icons on the main menu's exit panel.
/// </summary>
public class AllGameIcons : MonoBehaviour {

    public static AllGameIcons instance;
    public Image[] icons;
    public Sprite[] icon_sprites;

    void Awake()
    {
        instance = this;
    }

    public void ChangeRandomIcons()
    {
        StartCoroutine(changeIcons());
    }

    public void StopChangingIcons()
    {
        StopAllCoroutines();
    }

    IEnumerator changeIcons()
    {
        while (true)
        {
            for (int i = 0; i < icons.Length; i++)
            {
                // The upper bound is excluded, so any index of icon_sprites can be drawn, and
                // icons may repeat.
                icons[i].sprite = icon_sprites[Random.Range(0, icon_sprites.Length)];
            }
            yield return new WaitForSeconds(1.0f);
        }
    }
}
