/*
 * On start, stops the in-game playlist and menu music, sets playlist volume to 0.8 and queues one
 * clip.
 */
using UnityEngine;

public class CreditsMusic : MonoBehaviour
{
	private void Awake()
	{

	}

	// Use this for initialization
	private void Start ()
	{
		PlaylistController playlist = PlaylistController.InstanceByName("PlaylistController_InGame");
		
		playlist.StopPlaylist(false);
		
		playlist.playlistVolume = 0.8f;
		
		playlist.QueuePlaylistClip("ingame_01_loop_01_stereo");

		MenuMusic.StopMenuMusic();
	}
}
