// Stand-in for the car physics package's SoundController: the car's sounds; it keeps the effects
// volume and puts it on the audio sources of its object and children.
using UnityEngine;

public class SoundController : MonoBehaviour
{
	public float fxVolume = 1f;

	public void SetFXVolume(float volume)
	{
		fxVolume = volume;
		foreach (AudioSource source in GetComponentsInChildren<AudioSource>()) source.volume = volume;
	}
}
