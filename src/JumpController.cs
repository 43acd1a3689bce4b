using UnityEngine;

/// <summary>
/// StartJump and StopJump switch isJump on whichever player ChangePlayer last assigned.
/// </summary>
public class JumpController : MonoBehaviour {

    public PlayerController playerControl;
    public AudioSource jumpAudio;

	public void ChangePlayer(PlayerController pc)
    {
        playerControl = pc;
    }

    void StartJump()
    {
        jumpAudio.Play();
        playerControl.isJump = true;
    }

    void StopJump()
    {
        playerControl.isJump = false;
    }
}
