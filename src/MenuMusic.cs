/*
 * Plays the main-menu playlist and stops every other playlist. Start calls this after 0.33 s, and
 * Loading calls it on each load request.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuMusic : MonoBehaviour {

    void Start() {
        StartCoroutine(PlayMusic());
    }

    IEnumerator PlayMusic() {
        yield return new WaitForSeconds(0.33f);

        PlayMenuMusic();
    }

	public static void PlayMenuMusic() {
		List<PlaylistController> playlists = PlaylistController.Instances;
		
		PlaylistController menuMusicPlaylist = null;
		for(int i = 0; i < playlists.Count; ++i) {
			menuMusicPlaylist = playlists[i];
			
			// Playlists are matched only by this exact object name.
			if(menuMusicPlaylist.name != "PlaylistController_MainMenu") {
				menuMusicPlaylist.StopPlaylist(false);
			}
			else {
				// Only restarts when not already playing, so repeated calls keep the current song.
				// A restart sets the volume to 0, then fades it to 1 over 0.66 s.
				if(menuMusicPlaylist.PlaylistState != PlaylistController.PlaylistStates.Playing) {
					menuMusicPlaylist.playlistVolume = 0f;
					
					menuMusicPlaylist.StopPlaylist(false);
					menuMusicPlaylist.PlayRandomSong();
					menuMusicPlaylist.FadeToVolume(1f, 0.66f);
				}
			}
		}
	}
	
	public static void StopMenuMusic() {
		PlaylistController PC_MM = PlaylistController.InstanceByName("PlaylistController_MainMenu");
		// The playlist stops only after the 0.66 s fade to silence finishes.
		PC_MM.FadeToVolume(0f, 0.66f, delegate() {
			PC_MM.StopPlaylist(false);
		});
	}
}
