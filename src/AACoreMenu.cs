/*
 * Drives a menu scene: on start it plays the menu music if nothing is playing and, in the None
 * state, shows a list of timed slides that Update advances. Starting the demo fades the button
 * panel out. In the None state it then begins an asynchronous load of scene 1 with activation held
 * back; in the Playing state it fades the screen to black instead. While the load runs, Update
 * fills the loading bar and starts the fade near completion. When the fade ends, gameState decides
 * whether to activate the loaded scene, reload the current one or quit, so it must be set before
 * each fade.
 */
using Holoville.HOTween;
using UnityEngine;
using Vectrosity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

public class AACoreMenu : MonoBehaviour
{
    /// <summary>
    /// None is the state the menu starts in; Quit and FadeIn set Playing; ExitGame sets Quitting.
    /// </summary>
    public enum GameState
    {
        None,
        Playing,
        Quitting
    }
    public Transform camera;
    public GameState gameState;
    public CanvasGroup Fader;
    public Image LoadingBarBackground;
    public Image LoadingBar;

    public CanvasGroup buttonPanel;

    public Text startButtonText;
    public UnityEngine.UI.Button startButton;

    public AudioClip MENUTHEME;

    public UIMessageBox alphaMessage;
    public UIMessageBox tutorialMessage;

    [System.Serializable]
    public class Slide
    {
        public Transform slide;
        public Transform skippable;
        /// <summary>
        /// Update shows this slide for more than this many seconds before moving to the next index.
        /// </summary>
        public int secondsToPause = 3;
    }

    public List<AACoreMenu.Slide> slides;
    /// <summary>
    /// Time.time when the current slide was shown; Update measures elapsed time from here.
    /// </summary>
    float Timer;
    bool slideTimer;
    /// <summary>
    /// Index of the slide on show; Update increments it, and Quit resets it to 1 so slide 0 is
    /// skipped.
    /// </summary>
    public int slideCount;

    public Image Check;

    AsyncOperation async;
    public CanvasGroup bbcanvas;

    void Start()
    {
        Application.runInBackground = false;

        LoadingBarBackground.active = false;

        if (CCMusicManager.instance)
        {
            if (!CCMusicManager.instance.audio.isPlaying)
            {
                CCMusicManager.instance.Play(MENUTHEME);
            }
        }

        if (CCErrorHandler.instance)
            CCErrorHandler.instance.RegisterExceptionHandler();

        Timer = Time.time;

        // Slides run only when the scene starts in the None state; otherwise the slide timer stays
        // off.
        if (gameState == GameState.None)
        {
            ChangeSlides();
        }
        else
        {
            slideTimer = false;
        }
    }

    /// <summary>
    /// Hides every slide, then shows the slide at slideCount and restarts its timer. Past the end,
    /// the timer stops and, in the Playing state, the game exits. Example: with three slides and
    /// slideCount 3, no slide is shown and ExitGame runs if the state is Playing.
    /// </summary>
    public void ChangeSlides()
    {
        foreach (Slide s in slides)
        {
            s.slide.active = false;
        }

        if (slideCount < slides.Count)
        {
            Timer = Time.time;
            slideTimer = true;
            slides[slideCount].slide.active = true;
        }
        else
        {
            slideTimer = false;
            if (gameState == GameState.Playing)
                ExitGame();
        }
    }

    public void showAlphaMessage()
    {
        alphaMessage.show("Please note that this game is in alpha, feature incomplete and may contain gamebreaking bugs. Updates to the demo will be issued regularly as the game core progresses and you should check the IndieDB page to see if you have the latest version.", StartDemo, true);
    }

    public void showTutorialMessage()
    {
        tutorialMessage.show("Note that selecting the tutorial links below will redirect you to YouTube where the tutorial videos are hosted. We recommend you watch both tutorials to maxmise your enjoyment and experience fully this tiny taste of what's to come.", null, true);
    }

    public void launchIGG()
    {
        Application.OpenURL("http://fundraiser.example/at/project");
    }


    public void StartDemo()
    {
        // Both branches fade the buttons first. None goes on to load scene 1, and Playing goes on
        // to FadeOut, whose completion reloads the current scene.
        switch (gameState)
        {
            case GameState.None:
                HOTween.To(buttonPanel, 0.75f, new TweenParms().Prop("alpha", 0).OnComplete(loadLevel).UpdateType(UpdateType.TimeScaleIndependentUpdate));
                break;

            case GameState.Playing:
                HOTween.To(buttonPanel, 0.75f, new TweenParms().Prop("alpha", 0).OnComplete(FadeOut).UpdateType(UpdateType.TimeScaleIndependentUpdate));
                break;
        }
    }


    public void muteMusic()
    {
        // Check's active flag serves as the mute state; it is flipped first and the new value is
        // passed to Pause.
        Check.active = !Check.active;

        CCMusicManager.instance.Pause(Check.active);
    }

    public void loadLevel()
    {
        switch (gameState)
        {
            case GameState.None:
                StartCoroutine("LoadLevel");
                break;
        }
    }

    /// <summary>
    /// With two slides, this shows slide 1; when its time runs out, slideCount becomes 2 and
    /// ChangeSlides calls ExitGame, because the state is Playing.
    /// </summary>
    public void Quit()
    {
        gameState = GameState.Playing;

        // Restores normal time, so anything driven by scaled time keeps running during the exit
        // slides.
        Time.timeScale = 1;
        slideTimer = true;
        Timer = Time.time;
        slideCount = 1;

        ChangeSlides();
    }

    public void ExitGame()
    {
        gameState = GameState.Quitting;
        Time.timeScale = 1;
        HOTween.To(buttonPanel, 0.75f, new TweenParms().Prop("alpha", 0).OnComplete(FadeOut).UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    public void ShowMenu(bool a)
    {
        startButton.interactable = false;
        startButtonText.text = "RESTART";

        if (a == true)
        {
            Fader.transform.active = true;
            Fader.alpha = 0.25f;
            buttonPanel.active = true;
        }
        else
        {
            Fader.transform.active = false;
            Fader.alpha = 0;
            buttonPanel.active = false;
        }
    }

    IEnumerator LoadLevel()
    {
        // With activation off, progress stops at 0.9 and the scene waits until DoneFadingOut sets
        // allowSceneActivation.
        async = Application.LoadLevelAsync(1);
        async.allowSceneActivation = false;

        yield return async;
    }

    void Update()
    {
        if (slideTimer)
        {
            // Seconds since the slide appeared; the slide advances only once this is strictly
            // greater than secondsToPause.
            float AimedTimer = Time.time - Timer;
            if (AimedTimer > slides[slideCount].secondsToPause)
            {
                slideCount++;
                ChangeSlides();
            }
        }

        if (async != null)
        {
            if (LoadingBarBackground.active == false)
            {
                LoadingBarBackground.active = true;
            }

            // Dividing by 0.9 maps the stalled maximum to a full bar. Example: progress 0.9 gives
            // 1.0 and triggers FadeOut, and 0.855 gives 0.95, which is not yet enough.
            LoadingBar.fillAmount = async.progress / 0.9f;

            if (LoadingBar.fillAmount > 0.95f)
                FadeOut();
        }
    }

    public void FadeOut()
    {
        Fader.transform.active = true;
        // Moving the fader to the last sibling draws it over all other UI while it fades in.
        Fader.transform.SetAsLastSibling();
        HOTween.To(Fader, 0.75f, new TweenParms().Prop("alpha", 1f).OnComplete(DoneFadingOut).UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    void DoneFadingOut()
    {
        switch (gameState)
        {
            case GameState.None:
                async.allowSceneActivation = true;
                break;

            case GameState.Playing:
                Application.LoadLevel(Application.loadedLevel);
                break;

            case GameState.Quitting:
                Application.Quit();
                break;
        }
    }

    /// <summary>
    /// Hides the game canvas, if one is set, and puts a fully opaque fader on top, ready for
    /// FadeIn.
    /// </summary>
    public void HideGame()
    {
        if (bbcanvas != null)
        {
            bbcanvas.alpha = 0;
        }
        Fader.transform.SetAsLastSibling();
        Fader.alpha = 1;
    }

    public void FadeIn()
    {
        gameState = GameState.Playing;
        Fader.transform.active = true;
        Fader.transform.SetAsLastSibling();
        HOTween.To(Fader, 0.75f, new TweenParms().Prop("alpha", 0f).OnComplete(DoneFadingIn).UpdateType(UpdateType.TimeScaleIndependentUpdate));
    }

    void DoneFadingIn()
    {
        // Sends the fader behind the other UI and disables it so it no longer covers them, then
        // shows the game canvas again.
        Fader.transform.SetAsFirstSibling();
        Fader.transform.active = false;
        buttonPanel.active = false;
        if (bbcanvas != null)
        {
            bbcanvas.alpha = 1;
        }
    }
}
