/*
 * Plays a set of AudioSources in round-robin order and skips any play request that comes within
 * minInterval of the previous one. The sources and length fields are not serialized and must be
 * assigned before play or setVolume is called.
 */
using UnityEngine;

[System.Serializable]
public class AudioPool {

    public string name;
    public AudioType type;
    [System.NonSerialized]
    public AudioSource[] sources;
    public AudioClip[] clips;
    [System.NonSerialized]
    public int index;
    [System.NonSerialized]
    public int length;
    public float minInterval;
    float lastPlay;

    public void play() {
        if (Time.time - lastPlay > minInterval) {
            lastPlay = Time.time;
            sources[index].Play();
            // With length 3, plays cycle through sources 0, 1, 2 and then back to 0.
            index = (index + 1) % length;
        }
    }

    public void setVolume(float newVolume){
        for (int i = 0; i < length; i++) {
            sources[i].volume = newVolume;
        }
    }
}
