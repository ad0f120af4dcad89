using UnityEngine;

/// <summary>
/// Plays the deploy animation on the attached Animator.
/// </summary>
public class DeployBehavour : MonoBehaviour
{
    private Animator animator;

    // Use this for initialization
    private void Start()
    {
        animator = GetComponent<Animator>();
    }

    // Update is called once per frame
    private void Update()
    {
    }

    /// <summary>
    /// Must be called after Start, since the animator is fetched there.
    /// </summary>
    public void Deploy()
    {
        animator.SetTrigger("deploy");
    }
}
