using UnityEngine;

// Clase utilizada para mostrar las diferentes opciones disponibles en el menú Options según el nivel en el que nos encontremos
public class OptionsActivity : GUIActivity
{
	// Función que se dispara siempre que haya una pulsación sobre alguna de las opciones del menú Options
	public override void GUILocalEvent(params object[] parameters)
	{
		base.GUILocalEvent(parameters);

		// Only a pressed flag changes the language and moves the marker to it.
		if (lastEventType == EventType.MouseDown && Localization.instance != null) {
            // Según el evento recibido, se cambiará el idioma hacia uno u otro
			switch(lastControlEventName)
			{
                case "FlagCzech":
                    Localization.instance.currentLanguage = "Czech";
                    break;

                case "FlagFrance":
                    Localization.instance.currentLanguage = "French";
                    break;

                case "FlagItaly":
                    Localization.instance.currentLanguage = "Italian";
                    break;

                case "FlagSpain":
                    Localization.instance.currentLanguage = "Spanish";
                    break;

                case "FlagEngland":
                    Localization.instance.currentLanguage = "English";
                    break;

                case "FlagGermany":
                    Localization.instance.currentLanguage = "German";
                    break;

                case "FlagPoland":
                    Localization.instance.currentLanguage = "Polish";
                    break;

                default:
                    return;
            }
		((GUIOptionsFormScript)guiFormScript).SetLanguage(lastControlEventTransform.position);
		}
	}

	// Función llamada cuando se produce la inicialización correspondiente al menú Options
	protected override void OnInitialize()
	{
		base.OnInitialize();

        // Cargamos el formulario correspondiente al menú Options con los respectivos datos de ubicación, profundidad y clase actual
		guiForm = nguiService.CreateForm("GUIOptionsForm", UIAnchor.Side.Center, NGUIService.FormDepth.Level3, this);
        // Asociamos el script GUIOptionsFormScript que se encarga de gestionar tanto los dibujados en pantalla como las opciones seleccionadas
		guiFormScript = guiForm.GetComponent<GUIOptionsFormScript>();
        // Añadimos este formulario creado a la GUI correspondiente a la lista de formularios del menú Options
		myFormsList.Add(guiForm);
	}

	// Función llamada cuando el jugador ha salido del menú Options
	protected override void OnDeInitialize()
	{
		// Llamamos a la función de deinicialización de la clase padre
		base.OnDeInitialize();
	}
}
