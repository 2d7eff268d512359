/*
 * Pushes two bodies apart once on start with sideways impulses, the left body leftward and the
 * right body rightward, each by its own force.
 */
using UnityEngine;

public class ShellC : MonoBehaviour
{
    [SerializeField] private float leftForce = 100;
    [SerializeField] private float rightForce = 100;

    [SerializeField] private Rigidbody2D left = default;
    [SerializeField] private Rigidbody2D right = default;

    private void Start()
    {
        left.AddForce(Vector2.left * leftForce, ForceMode2D.Impulse);
        right.AddForce(Vector2.right * rightForce, ForceMode2D.Impulse);
    }

}
