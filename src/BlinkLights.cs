using UnityEngine;

// Clase utilizada para controlar los parpadeos del taxi en las diferentes situaciones de cambio de rumbo
public class BlinkLights : MonoBehaviour {

	// Materiales a asociar a ambos intermitentes
	public Material leftBlinkMaterial;
	public Material rightBlinkMaterial;
	
    // Incio, intensidades y booleanos de control
	private float startValue;
	/// <summary>
	/// Goes from startValue up to startValue + 2 and back, which makes a triangle wave for the
	/// light intensity.
	/// </summary>
	private float intensityValue;
	private bool leftBlinkEnabled;
	private bool rightBlinkEnabled;
	private bool lighting;
	
    // Función para apagar ambos intermitentes
	public void BlinksOff()
	{
        // Desactivamos los intermitentes y activamos que todavía no se ha encendido
        leftBlinkEnabled = false;
        rightBlinkEnabled = false;
        leftBlinkMaterial.SetFloat("_Intensity", 0.0f);
        rightBlinkMaterial.SetFloat("_Intensity", 0.0f);
        // Sets the next enabled blink to start by getting brighter; intensityValue itself is not
        // reset, so the next blink starts from wherever it stopped.
        lighting = true;
	}

    // Función para activar el intermitente izquierdo
	public void LeftBlinkOn()
	{
		leftBlinkEnabled = true;
	}

    // Función para activar el intermitente derecho
	public void RightBlinkOn()
	{
		rightBlinkEnabled = true;
	}

	// Función utilizada para establecer la configuración de los parpadeos
	private void Awake()
	{
		// Inicialmente no se quiere que ninguno esté activado
		leftBlinkEnabled = false;
		rightBlinkEnabled = false;
		lighting = true;

		// Comprobamos que se han asociado los materiales a las variables de instancia
		if (leftBlinkMaterial && rightBlinkMaterial)
		{
			startValue = 0;
		}
		else
		{
			// Logs only; the methods still use the materials, so with none assigned BlinksOff and
			// FixedUpdate will throw.
			Debug.LogError ("Materiales de los intermitentes no asociados al script blinklights. Asócialos de nuevo y reinicia el juego");
		}
	}

	// Función encargada de gestionar la intensidad de los parpadeos tanto si están encendidos como si están apagados
	private void FixedUpdate ()
	{
        // Si alguno de los dos intermitentes está encendido
        if (leftBlinkEnabled || rightBlinkEnabled)
		{
            // Aumentamos o disminuimos la intensidad según el tiempo transcurrido
            if (lighting)
            {
                // At 1/0.2 = 5 units per second, going from 0 to 2 takes 0.4 s, so a full on-off
                // cycle takes about 0.8 s.
                intensityValue += Time.deltaTime / 0.2f;
            }
            else
            {
                intensityValue -= Time.deltaTime / 0.2f;
            }
            // Cambiamos de sentido al alcanzar la intensidad máxima o mínima
            if (intensityValue >= (startValue + 2.0f))
            {
                lighting = false;
            }
            else if (intensityValue < startValue)
            {
                lighting = true;
            }
            // Mientras el intermitente esté activo, asignamos la intensidad así calculada a los intermitentes

            if (leftBlinkEnabled)
            {
                leftBlinkMaterial.SetFloat("_Intensity", intensityValue);
            }

            if (rightBlinkEnabled)
            {
                rightBlinkMaterial.SetFloat("_Intensity", intensityValue);
            }
        }
	}
	
	// Función encargada de desactivar los parpadeos cuando se destruye el objeto asociado
	private void OnDestroy()
	{
		// Switches the lights off on destroy so the shared materials are not left lit.
		BlinksOff ();
	}
}
