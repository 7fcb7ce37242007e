using UnityEngine;

/// <summary>
/// Cowbell idle motion: it bobs within 2 units of its start height and spins on its vertical axis.
/// </summary>
public class SpinScript : MonoBehaviour
{

    [SerializeField] private float rotationSpeed = 1f;
    [SerializeField] private float floatSpeed = 1f;

    // Sin wave to make cowbell move up and down and spin about its center
    float startY;
    void Start()
    {
        startY = transform.position.y;
    }

    void Update()
    {
        float waveSin = Mathf.Sin(Time.time * floatSpeed) * 2f;
        Vector3 position = new Vector3(transform.position.x, startY + waveSin, transform.position.z);
        // Lerping by deltaTime makes the object trail the wave, which smooths and shrinks the bob.
        transform.position = Vector3.Lerp(transform.position, position, Time.deltaTime);
        transform.Rotate(Vector3.up * rotationSpeed * Time.deltaTime);
    }
}
