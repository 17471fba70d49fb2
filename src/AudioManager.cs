using UnityEngine;

public class AudioManager : MonoBehaviour
{
	// Plays the alert sound of this object
	public void Alert()
	{
		audio.Play();
	}
}
