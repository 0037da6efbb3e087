/*
 * A component with no behaviour, since its constructor is empty.
 */
using UnityEngine;

public class InappController : MonoBehaviour {
    public InappController() {
    }
}
