/*
 * Animates a door through five sprite frames, index 0 closed and index 4 open, in 0.1 second
 * steps. Bell reveals the door button. Pressing it hides the button, publishes openDoor, plays the
 * opening frames and sets CatManager's doorState to doorOpen, while Close plays the frames back to
 * index 0. Inst finds the scene's Door lazily and searches again if the cached one was destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using Sirenix.OdinInspector;
using Sydaren;

public class Door : MonoBehaviour
{

    static Door inst;
    public Image doorImage;
    public List<Sprite> doorSprites;
    public Button doorBtn;
    public PlaceCat doorPlaceCat;

    void Start ()
    {
        doorImage.sprite = doorSprites[0];
        doorBtn.gameObject.SetActive(false);
        doorBtn.onClick.AddListener(() => 
        {
            MessageBroker.Default.Publish<MsgBase>(MsgBase.Create(this, MsgID.openDoor, true));
            doorBtn.gameObject.SetActive(false);
            VSound.Play("open_door");

            StartCoroutine(CrtOpen());

            CatManager.Inst.doorState.Value = DoorState.doorOpen;
        });
    }

    public void Bell()
    {
        doorBtn.gameObject.SetActive(true);

        VSound.Play("doorbell");
    }
    public void Close()
    {
        VSound.Play("close_door");
        StartCoroutine(CrtClose());
    }

    IEnumerator CrtOpen()
    {
        doorImage.sprite = doorSprites[1];
        // WaitForSeconds uses scaled time, so the frames stall while Time.timeScale is 0.
        yield return new WaitForSeconds(.1f);
        doorImage.sprite = doorSprites[2];
        yield return new WaitForSeconds(.1f);
        doorImage.sprite = doorSprites[3];
        yield return new WaitForSeconds(.1f);
        doorImage.sprite = doorSprites[4];
    }
    IEnumerator CrtClose()
    {
        doorImage.sprite = doorSprites[3];
        yield return new WaitForSeconds(.1f);
        doorImage.sprite = doorSprites[2];
        yield return new WaitForSeconds(.1f);
        doorImage.sprite = doorSprites[1];
        yield return new WaitForSeconds(.1f);
        doorImage.sprite = doorSprites[0];
    }



    public static Door Inst
    {
        get
        {
            return inst ? inst : inst = FindObjectOfType<Door>();
        }
    }
}
