using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Goes away after 0.5 s once every source turret is disabled.
/// </summary>
public class Shield : MonoBehaviour
{
	public List<GameObject> source;
	bool isDying;

    // Start is called before the first frame update
    void Start()
    {
		isDying = false;
    }

    // Update is called once per frame
    void Update()
    {
		// isDying makes sure the sound plays and Destroy is called only once.
		if (source.All(a => a.GetComponent<EnemyController>().isDisabled) && !isDying)
		{
			isDying = true;
			GetComponent<AudioSource>().Play();
			Destroy(gameObject, 0.5f);
		}
		transform.Rotate(transform.up, 40 * Time.deltaTime);
    }
}
