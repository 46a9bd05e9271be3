using UnityEngine;

// Clase utilizada para mostrar las diferentes opciones disponibles en el menú de pausa del juego
public class MainMenuActivity : GUIActivity
{
	// Booleano para determinar si estamos en el juego o en el menú principal (false)
	private bool InGame;
	// Nivel en el que nos hallamos
	private int SubLevel;
	// Booleano para determinar cuándo se ha formulado la opción de salir de la aplicación
	private bool bExit;
	// Descripción de objeto en juego necesario para lanzar el formulario de confirmación
	private GameObject guiAskForm;
	// Script asociado a la lanzadera del formulario de confirmación de salida
	private GUIAskForm guiAskFormScript;

	//  Función que se dispara siempre que haya una pulsación sobre alguna de las opciones del menú de pausa
	public override void GUILocalEvent(params object[] parameters)
	{
		// The base call sets lastControlEventName and lastEventType for the switch below.
		base.GUILocalEvent(parameters);

        // En función de la opción seleccionada por el usuario, se realizan determinadas operaciones
		switch(lastControlEventName)
		{
            // Opción de Play o Resume, es decir, opción para volver al juego tanto si hemos vuelto a él entrando en otra opción que se invocó
            // desde este menú (opciones, créditos, ...) como si hemos iniciado la aplicación y pulsamos en new game (Play)
			case "PlayButton":
			// Play and Resume go through the same index 4; what happens next depends on InGame.
			case "ResumeButton":
				if(lastEventType == EventType.MouseDown)
				{
					MenuButtonPressed(4);
				}
				break;

            // Opción para acceder al menú de Options
			case "OptionsButton":
				if(lastEventType == EventType.MouseDown)
				{
					MenuButtonPressed(1);
				}
				break;

            // Opción para acceder a Help
			case "HelpButton":
				if(lastEventType == EventType.MouseDown)
				{
					MenuButtonPressed(2);
				}
				break;

            // Opción para salir de la aplicación
			case "QuitButton":
				if(lastEventType == EventType.MouseDown)
				{
					MenuButtonPressed(3);
				}
				break;

            // Opción para mostrar los créditos de la aplicación
			case "CreditsButton":
				if(lastEventType == EventType.MouseDown)
				{
					MenuButtonPressed(5);
				}
				break;

            // Opciones de Confirmación del formulario de confirmación de salida
			case "YesButton":
				// Only the press answers, as for the other buttons.
				if(lastEventType != EventType.MouseDown)
					break;
                // Si se ha respondido afirmativamente y no se trata de salir de la aplicación
				if(!bExit)
				{
                    // Invocamos la opción de quitar la pausa y de cargar el nivel 0 con el subnivel actual
					Notifications.Invoke("OnShowMenuIngame");
					// Confirmation has set SubLevel to 0 by this point, so the reload is level 0,
					// sub-level 0.
					Notifications<int, int>.Invoke("OnLoadLevel", 0, SubLevel);
					Remove();
				}
				else
                    // En caso de ser la opción de salir de la aplicación y haber confirmado la salida, dejamos de ejecutar la aplicación
				{
					Application.Quit();
				}
				break;

            // Opciones de Confirmación del formulario de confirmación de salida
			case "NoButton":
				if(lastEventType != EventType.MouseDown)
					break;
                // Si se ha respondido negativamente, invocamos la opción de quitar la pausa y cerramos este menú
				Notifications.Invoke("OnShowMenuIngame");
				Remove();
				break;
		}
	}

	// Función que configura la variable de control de si estamos en el juego o en el menú principal con el parámetro pasado
	public void SetInGame(bool bInGame)
	{
		// Must be called before this activity initializes, because OnInitialize passes the value
		// to the form.
		InGame = bInGame;
	}

    // Función que configura el subnivel actual del menú de Pause
    public void SetSubLevel(int subLevel)
	{
		// A value above 0 makes OnInitialize open that menu entry at once, using the same indices
		// as MenuButtonPressed.
		SubLevel = subLevel;
	}

	// Función llamada cuando se produce la inicialización correspondiente al menú de pausa
	protected override void OnInitialize()
	{
		base.OnInitialize();

        // Cargamos el formulario correspondiente al menú de pausa principal con los respectivos datos de ubicación, profundidad y clase actual
		guiForm = nguiService.CreateForm("GUIMainMenuForm", UIAnchor.Side.Center, NGUIService.FormDepth.Level2, this);
		// Asociamos el script GUIMainMenuFormScript que se encarga de gestionar tanto los dibujados en pantalla como las opciones seleccionadas
		guiFormScript = guiForm.GetComponent<GUIMainMenuFormScript>();
        // Añadimos este formulario creado a la GUI correspondiente a la lista de formularios del menú de pausa
		myFormsList.Add(guiForm);

        // Configuramos el valor del booleano que indica si estamos en el juego (false, menú principal, true, juego en sí)
		((GUIMainMenuFormScript)guiFormScript).SetInGame(InGame);

		// Escuchamos cuando se nos solicita volver atrás desde otra parte de navegación por el menú de pausa
		Notifications<GUIActivity>.AddListener("BackToMainMenu", BackToMainMenu);

		// Si el subnivel actual no es el 0, se ejecuta la opción correspondiente al subnivel
        if (SubLevel > 0)
        {
            MenuButtonPressed (SubLevel);
        }
	}

	// Función llamada cuando se produce la desinicialización correspondiente al menú de pausa
	protected override void OnDeInitialize()
	{
		// Llamamos a la función de deinicialización de la clase padre
		base.OnDeInitialize();

        // Dejamos de escuchar cuando se nos solicita volver atrás desde otra parte de navegación por el menú de pausa
		Notifications<GUIActivity>.RemoveListener("BackToMainMenu", BackToMainMenu);
	}

    // Función que se encarga de tratar la opción seleccionada por el usuario de volver atrás
	private void BackToMainMenu(GUIActivity activity)
	{
        // Quitamos los elementos de la GUI de la opción seleccionada y volvemos a mostrar los del menú de pausa principal
		activity.Remove();
		// Shows the main form again, which MenuButtonPressed hid before opening the child.
		guiForm.SetActiveRecursively(true);
	}

    // Función encargada de solicitar la ejecución de la opción de navegación del menú de pausa seleccionada o del subnivel actual
	private void MenuButtonPressed(int index)
	{
        // Desactivamos la interfaz actual del menú de pausa e invocamos la acción necesaria en base al índice pasado por parámetro
		guiForm.SetActiveRecursively(false);
		switch(index)
		{
            // Opción seleccionada de Options
			case 1:
                // Creamos la activity de Options
				OptionsActivity guiOptionsActivity = new OptionsActivity();
                // Añadimos esta activity como Child de la activity padre actual
				AddChild(guiOptionsActivity);
				break;

            // Opción seleccionada de Help
			case 2:
                // Creamos la activity de Help
				HelpActivity guiHelpActivity = new HelpActivity();
                // Añadimos esta activity como Child de la activity padre actual
                AddChild(guiHelpActivity);
				break;

            // Opción seleccionada de Exit, que es diferente según sea el juego o el menú principal lo que ejecutemos
			case 3:
				// Si estamos ejecutando el juego
				if(InGame)
				{
                    // Accedemos al formulario de confirmación
					Confirmation(!InGame, 0);
				}
				else
                    // Si estamos en el menú principal
				{
                    // Salimos de la aplicación
					Application.Quit();
				}
				break;

            // Opción seleccionada de Play/New Game o Resume, que es diferente según sea el juego o el menú principal lo que ejecutemos
			case 4:
				// Si estamos en el menú principal
				if(!InGame)
				{
                    // Accedemos a la ejecución de la siguiente escena
					Notifications<int, int>.Invoke("OnLoadLevel", 1, 0);
				}else
					// Si estamos ejecutando el juego
				{
                    // Volvemos al juego y se quita el menú de pausa
					Notifications.Invoke("OnShowMenuIngame");
				}
				break;

            // Opción seleccionada de Credits
            case 5:
                // Creamos la activity de Credits
                CreditsActivity guiCreditsActivity = new CreditsActivity();
                // Añadimos esta activity como Child de la activity padre actual
                AddChild(guiCreditsActivity);
                break;
        }
	}

    // Función encargada de pintar y configurar el formulario de confirmación para salir de la aplicación
	private void Confirmation(bool bExit, int index)
	{
        // Cargamos el formulario correspondiente al menú de confirmación de salida con los respectivos datos de
        // ubicación, profundidad y clase actual
		guiAskForm = nguiService.CreateForm("GUIAskForm", UIAnchor.Side.Center, NGUIService.FormDepth.Level5, this);
        // Asociamos el script GUIAskForm que se encarga de gestionar tanto los dibujados en pantalla como las opciones seleccionadas
		guiAskFormScript = guiAskForm.GetComponent<GUIAskForm>();
        // Configuramos el formulario con los parámetros de confirmación
		guiAskFormScript.MakeAskForm();
        // Añadimos este formulario creado a la GUI correspondiente a la lista de formularios del menú de pausa
		myFormsList.Add(guiAskForm);
		// The parameter hides the field, so this. is needed to store it.
		this.bExit = bExit;
		SubLevel = index;
	}
}
