using UnityEngine;

public class PlayerDevelopScript : MonoBehaviour {
    
    private Animator animControll;
    private Animation anim;

	// Use this for initialization
	void Start () {
        // Switches from the legacy Animation to the Animator, starts the pistol walk, and disables
        // the PlayerScript on this object or a child of it.
        animControll = GetComponent<Animator>();
        animControll.enabled = true;
        anim = GetComponent<Animation>();
        anim.enabled = false;
	    animControll.SetTrigger("WalkPistol");
        gameObject.GetComponentInChildren<PlayerScript>().enabled = false;
    }
	
	// Update is called once per frame
	void Update () {
	    
	}
}
