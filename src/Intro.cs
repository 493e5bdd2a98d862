using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Intro : MonoBehaviour {
	void Start() {
		// Disable GooglePLay components in WebGL
		GameObject.Find("GooglePlay").SetActive(false);
	}
	public void SkipBtn() {
		StartCoroutine(StartGame());
	}
	public void NextBtn() {
		StartCoroutine(Next());
	}
	/// <summary>
	/// Starts a fade and waits fadeSpeed seconds before loading the Game scene.
	/// </summary>
	public IEnumerator StartGame() {
		float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
		yield return new WaitForSeconds(fadeTime);
		SceneManager.LoadScene("Game");
	}
	public IEnumerator Next() {
		float fadeTime = gameObject.GetComponent<Fading>().BeginFade(1);
		yield return new WaitForSeconds(fadeTime);
		SceneManager.LoadScene("Intro2");
	}
	public void GooglePlay() {
		Application.ExternalEval("window.open(\"https://play.google.com/store/apps/details?id=com.ForgottenDungeon.studio\",\"_blank\");");
	}
}
