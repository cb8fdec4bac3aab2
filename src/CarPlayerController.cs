/*
 * Turns keyboard axes, accelerometer tilt and on-screen Button2D controls into a steering value h
 * and a throttle value v during Update, and FixedUpdate passes the latest pair to
 * CarController.Move. Awake finds the buttons, the throttle bar and the turbo particle prefab by
 * name once; any that are missing stay null, and most later uses check for that. Tapping turbo,
 * jump or stunt calls the matching car action and opens a flash window, during which the driving
 * buttons are hidden, only the tapped button flashes, and further action taps are ignored.
 * HideButtons and ShowButtons let other code hide or restore the on-screen controls.
 */
using System;
using UnityEngine;
using UnitySampleAssets.Vehicles.Car;


/// <summary>
/// This script provides user input to the
/// UnitySampleAssets.Vehicles.Car.CarController component.
/// </summary>
[RequireComponent(typeof (CarController))]
public class CarPlayerController : MonoBehaviour
{
    private const float ACCELEROMETER_THRESHOLD = 1.5f; // Tilt below this (scaled) value is softened.
    private const float BUTTON_FLASH_TIME = 4f; // How long to flash buttons for when they are disabled.

    private CarController car; // the car controller we want to use
    private Button2D accelerateButton; // The car accelerates automatically while this button is held.
    private Button2D brakeButton; // The car brakes/reverses while this button is held.
    private Button2D stuntButton; // A quick boost for stunts.
    private Button2D jumpButton; // Some cars have a hop button.
    private Button2D turboButton; // Some cars have nitrous/turbo.
    private Button2D hornButton; // Arcade car horns.
    private Button2D lightsButton; // Car headlights.
    private Button2D sirenButton; // Cop car lights and siren.
    private EnergyBar throttleBar; // Throttle energy left bar.
    private GameObject turboParticles; // Fire emitter that follows car's rear while turbo is activated
    /// <summary>
    /// Starting well in the past makes Time.time &lt; buttonFlashEndTime false from the first
    /// frame, so no flash mode runs at start-up.
    /// </summary>
    private float buttonFlashEndTime = -100f; // When the current button flash ends.

    /// <summary>
    /// Static, so the texture is loaded once and shared by every instance of this controller.
    /// </summary>
    private static Texture analogAccelerateButtonTexture;

    private float h; // The horizontal axis (we'll translate accelerometer input into this)
    private float v; // The vertical axis (we'll translate accelerometer input into this)
    /// <summary>
    /// Set on every frame of a flash window. While true, turbo, jump, stunt, lights and siren taps
    /// are ignored. It is cleared only after the window ends and the car is not holding at a stop.
    /// </summary>
    private bool areButtonsFaded; // Are the driving buttons faded away?
    private Button2D buttonToFlash; // Which button to flash when not enough turbo/stunt energy.

    private void Awake()
    {
        // Set up the reference.
        car = GetComponent<CarController>();

        // If assigned in the Editor, get the button.
        var _button = GameObject.Find("AccelerateButton");
        if (_button) accelerateButton = _button.GetComponent<Button2D>();
        // In analog mode the accelerate button gets a different texture, because its throttle is
        // read from how high the finger sits on the button.
        if (accelerateButton != null && car.useAnalogAccelerateButton)
        {
            if (analogAccelerateButtonTexture == null)
            {
                analogAccelerateButtonTexture = Resources.Load("AnalogAccelerateButtonTexture") as Texture;
            }
            accelerateButton.guiTexture.texture = analogAccelerateButtonTexture;
        }

        _button = GameObject.Find("BrakeButton");
        if (_button) brakeButton = _button.GetComponent<Button2D>();

        _button = GameObject.Find("StuntButton");
        if (_button) stuntButton = _button.GetComponent<Button2D>();

        _button = GameObject.Find("JumpButton");
        if (_button) jumpButton = _button.GetComponent<Button2D>();

        _button = GameObject.Find("TurboButton");
        if (_button) turboButton = _button.GetComponent<Button2D>();

        _button = GameObject.Find("HornButton");
        if(_button) hornButton = _button.GetComponent<Button2D>();

        _button = GameObject.Find("LightsButton");
        if(_button) lightsButton = _button.GetComponent<Button2D>();

        _button = GameObject.Find("SirenButton");
        if(_button) sirenButton = _button.GetComponent<Button2D>();

        var throttle = GameObject.Find("ThrottleBar");
        if (throttle) throttleBar = throttle.GetComponent<EnergyBar>();

        // Instantiate moveable particle system.
        var _turboParticlesPrefab = Resources.Load("TurboParticles") as GameObject;
        if (_turboParticlesPrefab)
        {
            // Spawned once per car. It is parented to the car at the end of this block so it
            // follows the car's rear.
            turboParticles = Instantiate(_turboParticlesPrefab) as GameObject;

            if (turboParticles)
            {
                // Stopped, cleared and deactivated so no fire shows until the car reports turbo in
                // Update.
                turboParticles.particleSystem.Stop();
                turboParticles.particleSystem.Clear();
                turboParticles.SetActive(false);
                var turboParticlesTransform = transform.FindChild("TurboParticlesLocation");
                if (turboParticlesTransform)
                {
                    turboParticles.transform.position = turboParticlesTransform.position;
                }
                else
                {
                    Debug.LogError("No TurboParticlesLocation found on " + name);
                }

                // A fixed world rotation is set before parenting. Assigning transform.parent keeps
                // this world pose, so the emitter starts at the marker's position with this
                // facing.
                turboParticles.transform.eulerAngles = new Vector3(0f, -90f, 0f);

                // Move on top of car.
                turboParticles.transform.parent = transform;
            }
        }
    }


    /// <summary>
    /// Physics steps read h and v as last written by Update, so input sampled between steps is not
    /// lost.
    /// </summary>
    private void FixedUpdate()
    {
        // Pass the input to the car!
        car.Move(h, v);
    }

    private void Update()
    {
        // Should we go back to normal driving?
        if (Time.time < buttonFlashEndTime)
        {
            // Hide everything while we're flashing something
            HideDrivingButtons();

            // Can be null if no action button has been tapped yet. Even then, the driving buttons
            // are hidden until the window ends.
            if (buttonToFlash)
            {
                // Turn it back on as it may have been switched off
                buttonToFlash.gameObject.SetActive(true);

                // Flash the disabled button
                if (!buttonToFlash.GetComponent<Flash>().enabled)
                    buttonToFlash.GetComponent<Flash>().enabled = true;
            }

            // We're in "flash" mode until done.
            areButtonsFaded = true;
        }
        else if (!car.holdAtStop && areButtonsFaded)
        {
            // We're done with the flashing button, put away and get back to driving!
            areButtonsFaded = false;

            // Re-enable button flashing and the ability to use it again
            if (buttonToFlash)
            {
                // Resets the flash and switches it off so the button looks normal and can flash
                // again on the next tap.
                buttonToFlash.GetComponent<Flash>().Reset();
                buttonToFlash.GetComponent<Flash>().enabled = false;
            }

            // Horn and lights are never touched by the flash cycle, so only the driving buttons
            // come back here.
            ShowDrivingButtons();
        }


        // Get the horizontal and vertical axis.
        // By default they are mapped to the arrow keys.
        // The value is in the range -1 to 1
        h = Input.GetAxis("Horizontal");
        v = Input.GetAxis("Vertical");

        // Tilt input - uses the accelerometer on mobile devices
        if (Input.acceleration.x != 0f) // Make sure accelerometer is active.
        {
            // Whenever the accelerometer reports a nonzero x, tilt replaces the keyboard steering
            // entirely for this frame.
            h = Input.acceleration.x; // Get the x axis only.
            AdjustAccelerometerInput();
        }

        // If we are using the analog version of the button...
        if (accelerateButton != null && accelerateButton.IsHeld())
        {
            // Touch height is clamped to 0.25..0.75 and divided by 0.75, so throttle runs from
            // about 0.33 to 1. For example, a touch at 0.5 gives 0.667, and a touch at 0.9 clamps
            // to 0.75 and gives 1.
            if (car.useAnalogAccelerateButton)
            {
                // Find the percentage height of the finger in the analog button.
                v = Mathf.Clamp(accelerateButton.GetTouchHeightPercentage(), 0.25f, 0.75f);
                v /= 0.75f; // Divided by the height of the green, straight arrow.
            }
            else
            {
                // Theen just set it to full-on!
                v = 1f;
            }
        }

        // Show throttle energy bar when analog button is used.
        if (throttleBar && accelerateButton != null)
        {
            // The bar is visible only in analog mode. The positioning below still runs when the
            // bar is hidden.
            throttleBar.gameObject.SetActive(car.useAnalogAccelerateButton);

            // Put the energy bar on the center of the acceleration button.

            // The second camera we made to render the UI pixel perfect.
            var guiCam =
                Array.Find(Camera.allCameras, cam => cam.name.ToLower().Contains("ui")) ??
                Camera.main;

            // The screen position of the acceleration button, plus
            // the desired z position in world units.
            Vector3 throttlePixelPosition = accelerateButton.guiTexture.GetScreenRect().center;
            throttlePixelPosition.x = accelerateButton.guiTexture.GetScreenRect().center.x;
            // The depth is the bar's current distance from the UI camera along z, so
            // ScreenToWorldPoint keeps the bar at its present depth while centring it on the
            // button.
            throttlePixelPosition.z = throttleBar.transform.position.z - guiCam.transform.position.z;

            // Assign it to the bar
            throttleBar.transform.position = guiCam.ScreenToWorldPoint(throttlePixelPosition);
            // The bar shows v before the brake and idle-creep steps below change it.
            throttleBar.percentageToDraw = v;
        }

        // If braking then set the car acceleration to negative (reverse).
        if (brakeButton != null && brakeButton.IsHeld())
        {
            // Braking overrides any throttle, including the analog value, and drives the car in
            // reverse.
            v = -1f;
        }

        // Action buttons are read only outside a flash window, so a second boost cannot be
        // triggered while one button is flashing.
        if (!areButtonsFaded)
        {
            // Boost.
            if (turboButton != null && turboButton.IsTapped())
            {
                car.DoTurbo(2);
                // Turbo and stunt start a flash on every tap, whereas jump flashes only when
                // DoJump returns true.
                FlashButton(turboButton);
            }

            // Car jump.
            if (jumpButton != null && jumpButton.IsTapped())
            {
                if (car.DoJump())
                    FlashButton(jumpButton);
            }

            // Stunt boost.
            if (stuntButton != null && stuntButton.IsTapped())
            {
                car.DoStunt(3);
                FlashButton(stuntButton);
            }

            // Arcade: Lights On/Off.
            if(lightsButton != null && lightsButton.IsTapped()) {
                car.ToggleLights();
            }
            
            // Arcade: Sirens On/Off.
            if(sirenButton != null && sirenButton.IsTapped()) {
                car.ToggleSirens();
            }
        }

        // While stunt boosting flash the Stunt button.
        if (car.isDoingStunt && (int)(Time.time * 4.0f) % 2 == 0 && stuntButton != null)
        {
            // (int)(Time.time * 4) % 2 is 0 on alternate quarter seconds. For example, at t = 1.1
            // the value is 4, which is even, so the button is shown grey; at t = 1.3 it is 5, so
            // this branch is skipped.
            stuntButton.gameObject.SetActive(true);
            stuntButton.guiTexture.color = Color.gray;
        }

        // Turbo boosting affects.
        if (turboParticles != null)
        {
            // Show the turbo fire coming out of the back of the car.
            if (car.isTurboing)
            {
                // The emitter is activated and played on every turbo frame. Otherwise it is only
                // stopped, so particles already emitted can finish.
                turboParticles.SetActive(true);
                turboParticles.particleSystem.Play();

                // Flash the turbo button on and off.
                if ((int)(Time.time * 4.0f) % 2 == 0 && turboButton != null) {
                    turboButton.gameObject.SetActive(true);
                    turboButton.guiTexture.color = Color.gray;
                }
            }
            else
                turboParticles.particleSystem.Stop();
        }

        // Check for car idling - apply a little gas if so.
        if (Mathf.Abs(h) > 0.1f && v == 0f)
        {
            // A squared speed below 2 means slower than about 1.41 units per second. Steering
            // harder than 0.1 with no throttle then gets 0.2 throttle, so the car can turn instead
            // of pivoting in place.
            if (rigidbody.velocity.sqrMagnitude < 2f)
            {
                v = 0.2f;
            }
        }
    }

    /// <summary>
    /// Scales tilt by 10 and then reshapes it: values at or below the threshold are squared over
    /// threshold squared, and larger values are multiplied by 1.5. For example, x = 0.1 gives 1,
    /// then 1/2.25 = 0.444, then 0.044; x = 0.3 gives 3, then 4.5, then 0.45. Small tilts are
    /// damped and large ones amplified.
    /// </summary>
    private void AdjustAccelerometerInput()
    {
        h *= 10f;
        if (Mathf.Abs(h) <= ACCELEROMETER_THRESHOLD)
        {
            // The sign is stored first because squaring would make left tilt positive.
            var signValue = h < 0;
            h = (h*h)/(ACCELEROMETER_THRESHOLD*ACCELEROMETER_THRESHOLD); // Square it.
            if (signValue) h = -h; // Apply the sign.
        }
        else
        {
            h = h*ACCELEROMETER_THRESHOLD; // Amplify it.
        }
        h /= 10f;
    }

    // Flash a disabled boost button.
    private void FlashButton(Button2D targetButton)
    {
        buttonToFlash = targetButton;
        // Each call restarts the window at BUTTON_FLASH_TIME seconds from now and replaces any
        // earlier target button.
        buttonFlashEndTime = Time.time + BUTTON_FLASH_TIME;
    }

    // Hide all the buttons that duplicate the driving.
    private void HideDrivingButtons()
    {
        // Hide everything while we're flashing something
        if (jumpButton)
            jumpButton.gameObject.SetActive(false);

        if (turboButton)
            turboButton.gameObject.SetActive(false);

        if (accelerateButton)
            accelerateButton.gameObject.SetActive(false);

        if (brakeButton)
            brakeButton.gameObject.SetActive(false);

        if (stuntButton)
            stuntButton.gameObject.SetActive(false);
    }

    // Hide all the buttons (for showing other GUI stuff).
    public void HideButtons()
    {
        // The siren button is not hidden here or shown again in ShowButtons.
        HideDrivingButtons();

        if (hornButton)
            hornButton.gameObject.SetActive(false);

        if (lightsButton)
            lightsButton.gameObject.SetActive(false);
    }

    // Restore the buttons to normal.
    private void ShowDrivingButtons()
    {
        if (jumpButton)
            jumpButton.gameObject.SetActive(true);

        if (turboButton)
            turboButton.gameObject.SetActive(true);

        if (accelerateButton)
            accelerateButton.gameObject.SetActive(true);

        if (brakeButton)
            brakeButton.gameObject.SetActive(true);

        if (stuntButton)
            stuntButton.gameObject.SetActive(true);
    }

    // Restore all the buttons to normal.
    public void ShowButtons()
    {
        ShowDrivingButtons();

        if (hornButton)
            hornButton.gameObject.SetActive(true);

        if (lightsButton)
            lightsButton.gameObject.SetActive(true);
    }
}
