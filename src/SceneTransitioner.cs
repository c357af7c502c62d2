using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Persistent singleton that fades a mask out, loads the scene or quits, waits, then fades back in.
/// </summary>
public class SceneTransitioner : MonoBehaviour {
	// Nested types
	private enum TransitionStage { None, FadeOut, Waiting, FadeIn }
	private enum TransitionAction { None, LoadScene, Quit }
	public delegate void TransitionEvent(string scene);
	
	// Public fields
	public Graphic fadeMask; // image used to fade between scenes
	
	// Constants
	public const float MenuTransitionDuration = 0.3f;
	public const float LevelTransitionDuration = 0.6f;
	
	// Private fields
	private TransitionStage transitionState; // what stage of the transition are we at?
	private TransitionAction transitionAction; // what type of scene transition is this?
	private float fadeOutSpeed; // difference in alpha per second
	private float fadeInSpeed; // |
	private Color fadeColor; // background color of fade mask
	private string targetScene; // scene to load after fade
	
	private float transitionFadedDelayProgress; // length of time scene fully faded out for
	
	// Timing settings
	private float defaultFadeDuration = 0.4f; // seconds to fade in and out when loading a new scene, without explicit duration
	private float defaultQuitDuration = 0.5f; // seconds to fade in adn out when quitting game without explicit duration
	private float transitionFadedDelay = 0.15f; // how long to wait before fading back in
	
	// Events
	public event TransitionEvent OnFadeOutStart; // triggered when screen is beggining to fade out
	public event TransitionEvent OnFadeOutDone; // triggered when transition has completely faded out, after which next scene is loaded/game is quit
	public event TransitionEvent OnFadeInStart; // triggered a moment after new scene is loaded, when transition is faded in
	public event TransitionEvent OnFadeInDone; // triggered when fade-in is complete
	
	// Instance to the singleton
	public static SceneTransitioner Instance { get; private set; }
	
	// Singleton setup
	private void Awake() {
		// A copy brought in by a later scene destroys itself, so only the first instance survives
		// scene loads.
		if (Instance != null && Instance != this) {
			Destroy(gameObject);
			return;
		}

		Instance = this;
		DontDestroyOnLoad(gameObject);
	}
	
	// Unity method
	private void Start() {
	}
	
	// Unity method
	private void Update() {
		if (transitionState == TransitionStage.None) {
			return;
		}
		
		// Take action depending on what state it's in
		switch (transitionState) {
			// when transition mask is fading out,
			case TransitionStage.FadeOut: {
				// fade it out more
				fadeColor.a = Mathf.Max(fadeColor.a, fadeColor.a+fadeOutSpeed*Time.unscaledDeltaTime);
				fadeMask.color = fadeColor;
				
				// if it's fully faded,
				if (fadeColor.a >= 1) {
					// raise transition done event
					if (OnFadeOutDone != null) {
						OnFadeOutDone(targetScene);
					}
					
					// wait before fading back in
					transitionState = TransitionStage.Waiting;
					// Waiting lasts 0.15 s of unscaled time after the load before the fade in
					// begins.
					transitionFadedDelayProgress = transitionFadedDelay;
					
					switch (transitionAction) {
						case TransitionAction.LoadScene:
							// The event is raised and the state set before the load, so handlers
							// see the transition as still running.
							SceneManager.LoadScene(targetScene);
							break;
						case TransitionAction.Quit:
							Application.Quit();
							break;
					}
				}
				break;
			}
			case TransitionStage.Waiting: {
				if (transitionFadedDelayProgress > 0) {
					transitionFadedDelayProgress -= Time.unscaledDeltaTime;
				} else {
					transitionState = TransitionStage.FadeIn;
					if (OnFadeInStart != null) { // raise event to indicate transition is fading in
						OnFadeInStart(targetScene);
					}
				}
				break;
			}
			// when transition mask is fading in,
			case TransitionStage.FadeIn: {
				// fade it in more
				fadeColor.a = Mathf.Min(fadeColor.a, fadeColor.a-fadeInSpeed*Time.unscaledDeltaTime);
				fadeMask.color = fadeColor;
				
				// if it's fully transparent,
				if (fadeColor.a <= 0) {
					// raise transition done event
					if (OnFadeInDone != null) {
						OnFadeInDone(targetScene);
					}
					
					// end transition
					Time.timeScale = 1;
					transitionState = TransitionStage.None;
					transitionAction = TransitionAction.None;
				}
				break;
			}
		}
	}
	
	// Scene transitions
	public void LoadScene(string sceneName) {
		LoadScene(sceneName, defaultFadeDuration);
	}
	
	public void LoadScene(string sceneName, float fadeOutDuration, float fadeInDuration) {
		// A request made while another transition is running is ignored.
		if (transitionState != TransitionStage.None) {
			return;
		}
		
		transitionAction = TransitionAction.LoadScene;
		SetupFadeParameters(fadeOutDuration, fadeInDuration);
		
		targetScene = sceneName;
		if (OnFadeOutStart != null) {
			OnFadeOutStart(targetScene);
		}
		transitionState = TransitionStage.FadeOut;
	}
	
	public void LoadScene(string sceneName, float fadeDuration) {
		LoadScene(sceneName, fadeDuration, fadeDuration);
	}
	
	// Transition to quit game
	public void QuitGame() {
		QuitGame(defaultQuitDuration);
	}
	
	public void QuitGame(float fadeDuration) {
		if (transitionState != TransitionStage.None) {
			return;
		}
		
		transitionAction = TransitionAction.Quit;
		SetupFadeParameters(fadeDuration, fadeDuration);
		
		if (OnFadeOutStart != null) {
			// targetScene still holds the last loaded scene name here, or null if none was ever
			// loaded.
			OnFadeOutStart(targetScene);
		}
		transitionState = TransitionStage.FadeOut;
	}
	
	private void SetupFadeParameters(float fadeOutDuration, float fadeInDuration) {
		fadeOutSpeed = 1/fadeOutDuration;
		fadeInSpeed = 1/fadeInDuration;
		
		// Fading continues from the mask's current colour and alpha.
		fadeColor = fadeMask.color;
	}
	
	// Returns true if a transition is currently in progress
	public static bool IsTransitioning() {
		// Returns false when no transitioner exists.
		if (Instance == null) {
			return false;
		}
		
		return (Instance.transitionState != TransitionStage.None);
	}
}
