/*
 * Forwards intro animation events to the GrannyIntro on the parent object and plays the get-up
 * clip on this object's AudioSource.
 */
using UnityEngine;

public class IntroGranimationEvents : MonoBehaviour
{
    GrannyIntro grannyIntro;

    public AudioClip getUpAudio;

    public void PlayGetOutOfChairSound()
    {
        audio.clip = getUpAudio;
        audio.Play();

    }

    public void ReadyToPlay()
    {
        audio.Stop();
        transform.parent.GetComponent<GrannyIntro>().StartGameplay();
    }

    public void PushChairBack()
    {
        transform.parent.GetComponent<GrannyIntro>().PushChairBack();
    }
}
