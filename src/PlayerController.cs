/*
 * Moves the player with a CharacterController from raw keyboard axes, turning toward the input
 * direction relative to the camera's yaw and easing turn and speed with SmoothDamp. Update calls
 * Move and Jump only while canMove is true, yet always feeds the animator's SpeedPercent, which
 * PlayFootStep reads to pace steps. Pressing E rolls, briefly boosting speed and turning collision
 * detection off for one second.
 */
using UnityEngine;
using System.Collections;

public class PlayerController : MonoBehaviour
{
        public float walkSpeed = 2f;
        public float runSpeed = 6f;
        public float turnSmoothTime = 0.2f;
        private float turnSmoothVelocity;
        public float speedSmoothTime = 0.1f;
        private float speedSmoothVelocity;
        private float currentSpeed;
        private float velocityY;
        public float gravity = -12f;
        public float jumpHeight = 1f;

        [Range (0, 1)]
        public float airControlPercent;

        private Animator animator;

        private Transform cameraT;

        private CharacterController controller;

        public bool canMove = true;

        private AudioSource audioSource;

        public AudioClip footStepSFX;
        private float stepCooldown;

        private Coroutine invul;

        

    // Start is called before the first frame update
    void Start()
    {
        animator = this.gameObject.GetComponent<Animator>();
        cameraT = Camera.main.transform;
        controller = this.gameObject.GetComponent<CharacterController>();
        audioSource = this.gameObject.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {

        Vector2 input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));
        Vector2 inputDir = input.normalized;
        bool running = Input.GetKey(KeyCode.LeftShift);

        

        if (canMove) {
            Move(inputDir, running);

            if (Input.GetKeyDown(KeyCode.Space)) {
               Jump();
            }
        }

        

       

        // Walking gives 0.5 and running 1, scaled by input length; this is fed even while canMove
        // is false.
        float animationSpeedPercent = ((running) ? 1 : .5f) * inputDir.magnitude;
        animator.SetFloat("SpeedPercent",animationSpeedPercent, speedSmoothTime, Time.deltaTime);
    }

    void Move (Vector2 inputDir, bool running) {
        if (inputDir != Vector2.zero) {
            // Atan2 of (x, y) is the angle from straight ahead: input (1, 0) gives 90°, so the
            // player faces 90° right of the camera's yaw.
            float targetRotation = Mathf.Atan2(inputDir.x, inputDir.y) * Mathf.Rad2Deg + cameraT.eulerAngles.y;
            transform.eulerAngles = Vector3.up * Mathf.SmoothDampAngle(transform.eulerAngles.y, targetRotation, ref turnSmoothVelocity, GetModifiedSmoothTime (turnSmoothTime));
            PlayFootStep();
        }
        float targetSpeed = ((running) ? runSpeed : walkSpeed) * inputDir.magnitude;

        if (Input.GetKeyDown(KeyCode.E)) {
            // Only the frame E goes down gets this target, so SmoothDamp gives currentSpeed a
            // short burst and then eases back.
            targetSpeed = 25 * inputDir.magnitude;
            controller.detectCollisions = false;
            // Restarting the timer makes the one-second collision-free window count from the
            // latest roll.
            if (invul != null) {
                StopCoroutine(invul);
            }
            invul = StartCoroutine(Invul());
            animator.ResetTrigger("Roll");
            animator.SetTrigger("Roll");
            
            
   

        }
        currentSpeed = Mathf.SmoothDamp(currentSpeed, targetSpeed, ref speedSmoothVelocity, GetModifiedSmoothTime (speedSmoothTime));
        // Gravity builds each frame; zeroing it once grounded keeps the controller pressed to the
        // floor without piling up fall speed.
        velocityY += Time.deltaTime * gravity;
        Vector3 velocity = transform.forward * currentSpeed + Vector3.up * velocityY;

        controller.Move(velocity * Time.deltaTime);

        if (controller.isGrounded) {
            velocityY = 0;
        }
        
    }

    void Jump () {
        if (controller.isGrounded) {
            // Launch speed to reach jumpHeight: with gravity -12 and height 1, sqrt(24) is about
            // 4.9 units per second.
            float jumpVelocity = Mathf.Sqrt(-2 * gravity * jumpHeight);
            velocityY = jumpVelocity;
        }
    }

    IEnumerator Invul () {
        yield return new WaitForSeconds(1f);
        controller.detectCollisions = true;
    }

    float GetModifiedSmoothTime (float smoothTime) {
        if (controller.isGrounded) {
            return smoothTime;
        }

        // Zero air control gives an endless smooth time, so turn and speed hardly change in the
        // air; 0.5 would make 0.2 into 0.4.
        if (airControlPercent == 0) {
            return float.MaxValue;
        }

        return smoothTime / airControlPercent;
    }

    void PlayFootStep () {
        stepCooldown -= Time.deltaTime;

        if (stepCooldown < 0f && animator.GetFloat("SpeedPercent") <= 0.5f && animator.GetFloat("SpeedPercent") >= 0f && controller.isGrounded) {
           // No footstep plays while the roll animation state is active.
           if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Stand To Roll")) {
               audioSource.pitch = 1f + UnityEngine.Random.Range(-0.2f, 0.2f);
            audioSource.PlayOneShot(footStepSFX);
            stepCooldown = 0.5f;
           }
        }
        if (stepCooldown < 0f && animator.GetFloat("SpeedPercent") > 0.5 && controller.isGrounded) {
           if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Stand To Roll")) {
               audioSource.pitch = 1f + UnityEngine.Random.Range(-0.2f, 0.2f);
            audioSource.PlayOneShot(footStepSFX);
            stepCooldown = 0.3f;
           }
        }
    }
}
