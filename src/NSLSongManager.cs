using UnityEngine;
using System;

/// <summary>
/// Plays the NSLSong on its GameObject: one step a beat at the song's tempo, each track through an
/// AudioSource of its own. A step with fireBeat plays the track's clip at the step's pitch, at the
/// step's volume times the track's volume, unless the track is muted.
/// </summary>
public class NSLSongManager : MonoBehaviour
{
	NSLSong song;
	AudioSource[] trackSources;
	bool[] mutedTracks;
	float tempo;
	int stepIndex;
	DateTime nextStepTime;

	void Start ()
	{
		song = GetComponent<NSLSong>();
		tempo = song.tempo;
		mutedTracks = new bool[song.tracks.Length];
		trackSources = new AudioSource[song.tracks.Length];
		for (int i = 0; i < song.tracks.Length; i++)
		{
			trackSources[i] = gameObject.AddComponent<AudioSource>();
			trackSources[i].clip = song.tracks[i].audioClip;
		}
		nextStepTime = DateTime.Now;
	}

	void Update ()
	{
		if (DateTime.Now < nextStepTime)
		{
			return;
		}
		nextStepTime = DateTime.Now.AddMilliseconds(60000.0 / tempo);
		for (int i = 0; i < song.tracks.Length; i++)
		{
			TrackInfo track = song.tracks[i];
			if (mutedTracks[i] || track.steps.Length == 0)
			{
				continue;
			}
			StepInfo step = track.steps[stepIndex % track.steps.Length];
			if (step.fireBeat)
			{
				trackSources[i].pitch = step.pitch;
				trackSources[i].volume = step.volume * song.trackVolumes[i];
				trackSources[i].Play();
			}
		}
		stepIndex++;
	}

	public void MuteUnmuteTrack (int givenTrack)
	{
		if (givenTrack < mutedTracks.Length)
		{
			mutedTracks[givenTrack] = !mutedTracks[givenTrack];
		}
	}

	/// <summary>
	/// The new tempo in beats per minute, used from the next step on.
	/// </summary>
	public void SetTempo (float givenTempo)
	{
		tempo = givenTempo;
	}
}
