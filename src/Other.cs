/*
 * Small scene behaviours: reparenting at start, timed particle emission, particle clearing on
 * disable, spinning or random rotation, and a skybox that follows a camera.
 */
using UnityEngine;
using Drakkar;

public class Parenter : MonoBehaviour
{
    public Transform Parent;


    void Start()
    {
        this.transform.parent = Parent;
        this.enabled = false;

    }
}


public class EmitterLife : MonoBehaviour
{
    public float emitterLife = 1f;

    private ParticleEmitter _emitter;

    void Awake()
    {
        _emitter = particleEmitter;
    }

    void OnEnable()
    {
        _emitter.emit = true;
        // Emission restarts on every enable, and Tweener switches it off emitterLife seconds
        // later.
        Tweener.DelayCall(this,
            new Tweener.Caller(disable_emit),
            emitterLife);
    }

    void disable_emit(float t)
    {
        _emitter.emit = false;
    }

}

public class ParticleClearer : MonoBehaviour
{
    private ParticleEmitter _emitter;
    void Awake()
    {
        _emitter = particleEmitter;
    }

    void OnDisable()
    {
        _emitter.ClearParticles();
    }
}

public class Rotator : MonoBehaviour 
{
    public Vector3 Rotation;



    public bool RandomOnEnable;

    private Transform _transform;

    void Awake()
    {
        _transform = transform;
    }

    void OnEnable()
    {
        // RandomOnEnable gives a one-off turn between -Rotation and +Rotation on each enable.
        // Otherwise Update turns by Rotation times DrakkarTime.DeltaTime every frame.
        if (RandomOnEnable)
            _transform.Rotate(Rotation * Random.Range(-1f, 1f));
    }
    void Update()
    {
        if (!RandomOnEnable)
            _transform.Rotate(Rotation * DrakkarTime.DeltaTime());
    }
}

public class Skybox_Driver : MonoBehaviour 
{
    public Transform LeadingCamera;

    private Transform _transform;

    void Awake()
    {
        _transform = transform;
    }

    void LateUpdate()
    {
        if (LeadingCamera == null)
            return;

        // LateUpdate runs after Update, so the skybox uses the camera's latest position. It keeps
        // identity rotation and so never turns with the camera.
        _transform.position = LeadingCamera.position;
        _transform.rotation = Quaternion.identity;
    }
}
