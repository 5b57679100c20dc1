/*
 * A pickup that bobs up and down and gives the player one of four effects on touch. Shooting it
 * with a weapon projectile sets which effect it carries and swaps its material, so the player
 * chooses the effect by weapon. Type 0, the default, heals 15; type 1 gives 6 s of speed; type 2
 * gives an 8 s damage boost; type 3 gives an 8 s attack-speed boost.
 */
using UnityEngine;

public class Powerup : MonoBehaviour
{
	public Material blue;
	public Material purple;
	public Material green;
	public Material yellow;
	public Collider nonTriggerCollider;
	public bool destroyOnPickup;
	private int type;
	float t;
	public float looptime;
	bool isUp;

    void Start()
    {
		t = 0;
		isUp = false;
		// looptime is forced to 1 here, overriding any Inspector value.
		looptime = 1f;
    }

    void Update()
    {
		float velocity = 1;
		// Moves 1 unit per second for looptime seconds, then reverses. After each downward half,
		// the height snaps back to y = 1 before rising.
		if (t < looptime)
        {
			if (isUp)
			{
				transform.position += Vector3.up * velocity * Time.deltaTime;
			}
            else
            {
				transform.position -= Vector3.up * velocity * Time.deltaTime;
            }
			t += Time.deltaTime;
        }
        else
        {
			if (!isUp)
            {
				transform.position = new Vector3(transform.position.x, 1, transform.position.z);
            }
			isUp = !isUp;
			t = 0;
        }
    }

    private void OnTriggerEnter(Collider other)
    {
		if (other.GetComponent<PlayerController>() != null)
		{
			var playerScript = other.GetComponent<PlayerController>();
			if (type == 0)
			{
				playerScript.GotHit(-15);//healing
			}
            else if (type == 1)
            {
				playerScript.AddSpeed(6);//speeding
            }
            else if (type == 2)
            {
				playerScript.AddDamageBoost(8);
            }
            else if (type == 3)
            {
				playerScript.AddAttackSpeed(8);
            }

			if (destroyOnPickup)
			{
				Destroy(gameObject);
			}
		}
        else
        {
			if (other.GetComponent<PlasmaRifleProjectile>() != null)
			{
				type = 0;
				GetComponent<Renderer>().material = blue;
			}
            else if (other.GetComponent<LightningGunProjectile>() != null)
            {
				type = 1;
				GetComponent<Renderer>().material = purple;
			}
			else if (other.GetComponent<GreenWeaponProjectile>() != null)
			{
				type = 2;
				GetComponent<Renderer>().material = green;
			}
			else if (other.GetComponent<BeamGunProjectile>() != null)
			{
				type = 3;
				GetComponent<Renderer>().material = yellow;
			}
		}
    }
}
