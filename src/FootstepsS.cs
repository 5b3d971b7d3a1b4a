/*
 * Drops footprint particles as the object moves: once it is more than delta from the last print,
 * one particle is emitted beside it, offset sideways by gap, alternating left and right and turned
 * to the object's yaw.
 */
using UnityEngine;

public class FootstepsS : MonoBehaviour
{
    public ParticleSystem system;

    public float delta = 1;
    public float gap = 0.5f;
    public bool ShowFootsteps = true;

    /// <summary>
    /// Sign of the sideways offset; flipped after every print.
    /// </summary>
    int dir = 1;
    Vector3 lastEmit;

    // Start is called before the first frame update
    void Start()
    {
        lastEmit = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (!ShowFootsteps)
        {
            return;
        }

        if (Vector3.Distance(lastEmit, transform.position) > delta)
        {
            var pos = transform.position + transform.right * gap * dir;
            dir *= -1;

            var emitParams = new ParticleSystem.EmitParams();
            emitParams.position = pos;
            emitParams.rotation = transform.rotation.eulerAngles.y;
            system.Emit(emitParams, 1);

            lastEmit = transform.position;
        }
    }
}
