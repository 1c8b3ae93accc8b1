/*
 * Plain serializable data for a song: its tempo, measure length, arrangement, per-track volumes,
 * and per-step settings for each track. It sits on a component, so it can be filled in from the
 * Unity inspector.
 */
using UnityEngine;
using System;

[System.Serializable]
public class StepInfo
{
	public bool fireBeat; // skip the step or not
	public bool stopBeat; // through gate on for moving sequencers
	public float pitch;
	public int rollLocation; // bezerk location
	public float volume = 1.0f;
}

[System.Serializable]
public class TrackInfo
{
	public AudioClip audioClip;
	public StepInfo[] steps;
	public int trackNumber;
}

[System.Serializable]
public class SequenceDetail
{
	public TrackInfo[] sequenceTracks;
}

public class NSLSong : MonoBehaviour
{
	public int beatsPerMeasure;
	public float tempo;
	
	public int[] songArrangement;
	public float[] trackVolumes;
	
	public TrackInfo[] tracks;
	
	public SequenceDetail[] sequenceDetails;
	
	public string sequencerType = "None";
}
