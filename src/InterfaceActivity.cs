using System;
using UnityEngine;

// Clase pensada para mostrar toda la información correspondiente al HUD del juego
public class InterfaceActivity : GUIActivity
{
	/// <summary>
	/// Offset in GUI pixels from the screen edge for the speedometer, level marker and mission
	/// timer.
	/// </summary>
	private const float xmargin = 20;
	private const float ymargin = 20;

	// Declaración de texturas y estilos de texto necesarios
	private Texture velocimeterTexture0;
	private Texture velocimeterTexture1;
	private Texture velocimeterTexture2;
	private Texture velocimeterTexture3;
	private Texture velocimeterMarkTexture;
	private Texture levelTexture;
	private Texture levelProgressTexture;
	private Texture missionGrisTexture;
	private Texture missionRojoTexture;
	private Texture missionVerdeTexture;
	private Texture missionTimeTexture;
	private Texture missionAgainstTimeTexture;
	private Texture minimapBoxTexture;
	private Texture windowBonusTexture;
	private Texture windowEmptyTexture;
	private Texture windowTier1Texture;
	private Texture windowTier2Texture;
	private Texture windowTier3Texture;
	private Texture starTexture;
	private Texture starEmptyTexture;
	private GUIStyle textWelcomeStyle;
	private GUIStyle textStyle;

    // Componentes necesarios para calcular las velocidades de los vehículos, etc.
    private VehiclePlayer vehiclePlayer;
	private CarDynamics carDynamics;
	/// <summary>
	/// Starts false, so the HUD stays hidden until the welcome window is dismissed by a key press
	/// or the game is resumed.
	/// </summary>
	private bool showGui;

    // Booleanos para controlar cuándo mostrar o no los elementos visuales
    private bool showWelcome = true;
    private bool showStartMission;
    private bool showEndMission;
	private bool showReward;
	/// <summary>
	/// Clamped to 0..5 when a mission ends; the end window draws exactly this many full stars and
	/// fills the rest of the five slots with empty ones.
	/// </summary>
	private int nstars;
    private MissionControl missionControl;
    private Minimap miniMap;
    
	// Función que se dispara cuando se produce un evento sobre algún elemento de la interfaz
	public override void GUILocalEvent(params object[] parameters)
	{
		// The base call sets lastControlEventName and lastEventType, which the check below reads,
		// so it must run first.
		base.GUILocalEvent(parameters);

        // Si el elemento de la interfaz que ha recibido el evento se llama MenuInGame y el evento que ha ocurrido es el de la pulsación del
        // elemento (esto es, el pulsar click con el ratón sobre el elemento), entonces solicitamos mostrar el menú de pausa
		if (lastControlEventName == "MenuInGame" 
		    && lastEventType == EventType.MouseDown) {
			Notifications.Invoke ("OnShowMenuIngame");
		}
	}

	// Función llamada cuando se produce la inicialización correspondiente a la interfaz del juego
	protected override void OnInitialize()
	{
		base.OnInitialize();

        // Buscamos y obtenemos los componentes y objetos necesarios del juego tales como el taxi, la misión, etc.
		GameObject aux = GameObject.FindGameObjectWithTag("Player");
        if (aux != null){
            vehiclePlayer = aux.GetComponentInChildren<VehiclePlayer>();
        }
        aux = GameObject.Find("MissionControl");
        if (aux != null){
            missionControl = aux.GetComponent<MissionControl>();
        }
        // vehiclePlayer is null when no object carries the "Player" tag, and this line then
        // throws; the taxi must exist before this activity initializes.
        carDynamics = vehiclePlayer.GetComponent<CarDynamics>();
        aux = GameObject.Find("Minimap");
        if (aux != null){
            miniMap = aux.GetComponentInChildren<Minimap>();
        }
        // The minimap stays off while the welcome window is shown; miniMap must be found by this
        // point or this line throws.
        miniMap.enableMinimap = false;
        // Cargamos las texturas asociadas a los diferentes elementos visuales que aparecerán en la interfaz
        velocimeterTexture0 = (Texture)Resources.Load("GUI/velocimetro02");
		velocimeterTexture1 = (Texture)Resources.Load("GUI/velocimetro");
		velocimeterTexture2 = (Texture)Resources.Load("GUI/velocimetro03");
		velocimeterTexture3 = (Texture)Resources.Load("GUI/velocimetro04");
        velocimeterMarkTexture = (Texture)Resources.Load("GUI/aguja");
        levelTexture = (Texture)Resources.Load("GUI/marcador_nivel");
		levelProgressTexture = (Texture)Resources.Load("GUI/barras_nivel_verde");
        missionGrisTexture = (Texture)Resources.Load("GUI/cliente_gris");
		missionRojoTexture = (Texture)Resources.Load("GUI/cliente_rojo");
		missionVerdeTexture = (Texture)Resources.Load("GUI/cliente_verde");
        missionTimeTexture = (Texture)Resources.Load("GUI/tiempo1");
        missionAgainstTimeTexture = (Texture)Resources.Load("GUI/tiempo2");
        minimapBoxTexture = (Texture)Resources.Load("GUI/marco_minimapa");
        windowBonusTexture = (Texture)Resources.Load("GUI/ventana_bonus");
		windowEmptyTexture = (Texture)Resources.Load("GUI/ventana_vacia");
		windowTier1Texture = (Texture)Resources.Load("GUI/ventana_tier1");
		windowTier2Texture = (Texture)Resources.Load("GUI/ventana_tier2");
		windowTier3Texture = (Texture)Resources.Load("GUI/ventana_tier3");
		starTexture = (Texture)Resources.Load("GUI/estrella_cyan");
		starEmptyTexture = (Texture)Resources.Load("GUI/estrella_negra");
        // Creamos el estilo de texto que se utilizará en los mensajes de Bienvenida del juego y cargamos la fuente asociada a dicho estilo
        textWelcomeStyle = new GUIStyle();
        textWelcomeStyle.font = (Font)Resources.Load("Fonts/HELVETICA LT 67 MEDIUM CONDENSED");
        // El tamaño de fuente que utilizaremos dependerá de el idioma usado por el usuario
        if (Localization.instance.currentLanguage == "English" || Localization.instance.currentLanguage == "Spanish")
        {
            textWelcomeStyle.fontSize = 28;
        } 
        else 
        {
            textWelcomeStyle.fontSize = 22;
        }
        // Se alinea el texto hacia la izquierda, se permite el guión y el color de texto será negro
        textWelcomeStyle.alignment = TextAnchor.UpperLeft;
        textWelcomeStyle.wordWrap = true;
        textWelcomeStyle.normal.textColor = Color.black;

        // Creamos el estilo de texto que se utilizará en los números de velocidad y de nivel que aparecerán en el HUD del juego y cargamos
        // la fuente asociada a dicho estilo
        textStyle = new GUIStyle();
        textStyle.font = (Font)Resources.Load("Fonts/HELVETICA LT 87 HEAVY CONDENSED");
        textStyle.fontSize = 30;
        // Se alinea el texto en el centro, no se permite el guión y el color de texto será blanco
        textStyle.alignment = TextAnchor.MiddleCenter;
        textStyle.wordWrap = false;
        textStyle.normal.textColor = Color.white;

        // Añadimos OnGui al evento de dibujado de la GUI del juego
        Game.Instance.OnGui += OnGui;

        // Escuchamos cuando se reanuda el juego (es decir, que el usuario no ha consultado las opciones del menú pause o la ayuda)
        Notifications.AddListener("OnResumeGame", OnResumeGame);
        // Escuchamos cuando se comienza una misión
        Notifications<Mission>.AddListener("OnMissionStart", OnMissionStart);
        // Escuchamos cuando finaliza una misión
        Notifications<Mission, int, bool>.AddListener("OnMissionEnd", OnMissionEnd);
        // Escuchamos cuando se produce el cambio de tier en el juego
        Notifications.AddListener("OnTierPreChange", OnTierPreChange);

        // No mostramos el taxi en escena ni podemos movernos con él hasta que se cierre la ventana de bienvenida
        EnableTaxi(false);
        // Rigidbodies go kinematic and renderers are hidden; both are undone on the first key
        // press that closes a message window.
        ShowTaxi(false);
        
        // Mantenemos el tiempo de juego a velocidad normal
        Time.timeScale = 1;
        // No queremos que se muestre el cursor en esta parte del juego
        Screen.showCursor = false;
	}

    // Función llamada cuando se produce la desinicialización correspondiente a la interfaz del juego
	protected override void OnDeInitialize()
	{
        // Dejamos de escuchar cuando se reanuda el juego (es decir, que el usuario no ha consultado las opciones del menú pause o la ayuda)
        Notifications.RemoveListener("OnResumeGame", OnResumeGame);
        // Dejamos de escuchar cuando se comienza una misión
		Notifications<Mission>.RemoveListener("OnMissionStart", OnMissionStart);
        // Dejamos de escuchar cuando finaliza una misión
		Notifications<Mission, int, bool>.RemoveListener("OnMissionEnd", OnMissionEnd);
        // Dejamos de escuchar cuando se produce el cambio de tier en el juego
        Notifications.RemoveListener("OnTierPreChange", OnTierPreChange);

        // Quitamos OnGui del evento de dibujado de la GUI del juego
        Game.Instance.OnGui -= OnGui;
		// Llamamos a la función de deinicialización de la clase padre
		base.OnDeInitialize();
	}

    // Función que se llama en cada frame que esté activa la parte de juego correspondiente al HUD
	protected override void OnFrame()
	{
        // Controles necesarios para manejar la parte del juego correspondiente al HUD

        // Si pulsamos la tecla Escape, se detiene el tiempo de juego y se nos redirige de nuevo al menú de Pausa
        if (Input.GetButtonDown("Escape"))
        {
            // Escape pauses only: an open message window stays until the game resumes.
            showGui = false;
            miniMap.enableMinimap = false;
            Screen.showCursor = true;
            Time.timeScale = 0;
            Notifications.Invoke("OnShowMenuIngame");
        }

        // Por el contrario, si pulsamos cualquier tecla mientras se muestra alguna ventana de mensajes, se cierra y se nos redirige
        // de nuevo a la parte del juego correspondiente al HUD
        else if (Input.anyKeyDown)
        {
            // Any key closes whichever message window is open and hands control back to the
            // player; with no window open, key presses do nothing here.
            if(showWelcome || showStartMission || showEndMission || showReward)
            {
                showWelcome = false; // On Off message
                showStartMission = false; // On Off message
                showEndMission = false; // On Off message
                showReward = false; // On Off message
                showGui = true; // On Off gui
                miniMap.enableMinimap = true; // On Off Minimap
                Screen.showCursor = false; // Now we have to control the taxy
                EnableTaxi(true);
                ShowTaxi(true);
                Time.timeScale = 1;
            }
        }
	}

    // Función en la que se dibujan los elementos de GUI del HUD
	private void OnGui()
	{
        // Pintamos las ventanas de mensajes de la aplicación
		DrawWindows();

        // Si no estamos en una ventana de mensajes, dibujamos tanto el velocímetro como el indicador de nivel (tiers) y la misión
		if(showGui)
		{
            DrawVelocimeter();
            DrawLevel();
            DrawMission();
		}
	}

    // Función encargada de gestionar el dibujado de las ventanas de mensajes que pueden aparecer en la parte del juego del HUD
	private void DrawWindows()
	{
        // Si la ventana de mensajes a mostrar es la de inicio del juego (bienvenida), pintamos la ventana vacía
        // y el mensaje de bienvenida
        if (showWelcome)
        {
            // Centers the window texture on screen; for example, a 600 by 400 texture on a 1280 by
            // 720 screen lands at x 340, y 160.
            Rect center = new Rect(
                Screen.width * 0.5f - windowEmptyTexture.width * 0.5f,
                Screen.height * 0.5f - windowEmptyTexture.height * 0.5f,
                windowEmptyTexture.width, windowEmptyTexture.height
            );
            GUI.DrawTexture(center, windowEmptyTexture);

            // Inset the text area inside the window art; the offsets are in pixels and match the
            // texture layout, not the screen size.
            Rect content = center;
            content.x += 60;
            content.width -= 130;
            content.y += 110;
            content.height -= 70;
            GUI.Label(content, Localization.instance.Get("ID_TAXINI_001"), textWelcomeStyle);
        } 
        // Si la ventana de mensajes a mostrar es la de recompensa por un cambio de tier, pintamos la ventana del tier actual
        // y el mensaje acompañante
        else if (showReward)
		{
            Texture texture = null;

            // Tier 0 has no reward texture, so the window is skipped for it and for any tier
            // outside 1..3.
            switch (missionControl.CurrentTier) {
			case 1:
				texture = windowTier1Texture;
				break;
			case 2:
				texture = windowTier2Texture;
				break;
			case 3:
				texture = windowTier3Texture;
				break;
			}
			// Returns before the remaining branches run, but they are else-ifs, so nothing else
			// would be drawn in that frame anyway.
			if ( texture == null) return;

			Rect center = new Rect(
                Screen.width * 0.5f - texture.width * 0.5f,
                Screen.height * 0.5f - texture.height * 0.5f,
                texture.width, texture.height
            );
			GUI.DrawTexture(center, texture);
			
			Rect content = center;
			content.x += 70;
            content.width = 250;
            content.y += 110;
			content.height -= 80;
			GUI.Label(content, Localization.instance.Get("ID_TAXSCR_008"), textWelcomeStyle);
		} 
        // Si la ventana de mensajes a mostrar es la de inicio de una misión, pintamos la ventana vacía y el mensaje de inicio de una misión
        else if(showStartMission) {
            Rect center = new Rect(
                Screen.width * 0.5f - windowEmptyTexture.width * 0.5f,
                Screen.height * 0.5f - windowEmptyTexture.height * 0.5f,
                windowEmptyTexture.width, windowEmptyTexture.height
            );
            GUI.DrawTexture(center, windowEmptyTexture);
            
            Rect content = center;
            content.x += 70;
            content.width -= 110;
            content.y += 110;
            content.height -= 80;
            // Dependiendo del tipo de misión empezada, el mensaje que debe aparecer será diferente
            if (missionControl.CurrentMission != null) {
                if (missionControl.CurrentMission.Type == MissionType.GoTo) {
                    GUI.Label(content, Localization.instance.Get("ID_ENTERMIS_001") + " " + Localization.instance.Get("ID_TIPOMIS_001"), textWelcomeStyle);
                } else if (missionControl.CurrentMission.Type == MissionType.GoToTime) {
                    GUI.Label(content, Localization.instance.Get("ID_ENTERMIS_001") + " " + Localization.instance.Get("ID_TIPOMIS_002"), textWelcomeStyle);
                } else if (missionControl.CurrentMission.Type == MissionType.Route)
                {
                    GUI.Label(content, Localization.instance.Get("ID_ENTERMIS_001") + " " + Localization.instance.Get("ID_TIPOMIS_003"), textWelcomeStyle);
                }
            }
        } 
        // Si la ventana de mensajes a mostrar es la de finalización de una misión, pintamos la ventana con los mensajes correspondientes al
        // cálculo de recompensa según la puntuación obtenida en la misión concluida
        else if(showEndMission) {
            Rect center = new Rect(
                Screen.width * 0.5f - windowBonusTexture.width * 0.5f,
                Screen.height * 0.5f - windowBonusTexture.height * 0.5f,
                windowBonusTexture.width, windowBonusTexture.height
            );
            GUI.DrawTexture(center, windowBonusTexture);

            // The stars line starts 125 pixels down the bonus window, above the text that begins
            // at 205.
            Rect content = new Rect(center);
            content.x += 70;
            content.width -= 110;
            content.y += 205;
            content.height -= 80;

            // Según el número de estrellas obtenido, el mensaje correspondiente a esa puntuación será diferente
            switch (nstars) {
                // Zero and one star share the same message.
                case 0:
                    GUI.Label(content, Localization.instance.Get("ID_TAXSCR_000"), textWelcomeStyle);
                    break;
                case 1:
                    GUI.Label(content, Localization.instance.Get("ID_TAXSCR_000"), textWelcomeStyle);
                    break;
                case 2:
                    GUI.Label(content, Localization.instance.Get("ID_TAXSCR_001"), textWelcomeStyle);
                    break;
                case 3:
                    GUI.Label(content, Localization.instance.Get("ID_TAXSCR_002"), textWelcomeStyle);
                    break;
                case 4:
                    GUI.Label(content, Localization.instance.Get("ID_TAXSCR_003"), textWelcomeStyle);
                    break;
                case 5:
                    GUI.Label(content, Localization.instance.Get("ID_TAXSCR_004"), textWelcomeStyle);
                    break;
            }

            // Pintamos las estrellas obtenidas en la misión (y a continuación de estas, las estrellas vacías que no se obtienen)
            center.x = 80 + (Screen.width * 0.5f - windowBonusTexture.width * 0.5f);
            center.y = 125 + (Screen.height * 0.5f - windowBonusTexture.height * 0.5f);
            center.width = starTexture.width;
            center.height = starTexture.height;

            int i;
            for (i = 0; i < nstars; i++)
            {
                GUI.DrawTexture(center, starTexture);
                center.x += starTexture.width + 5;
            }
            // Continues from the index where the full stars stopped, so exactly five stars are
            // always drawn.
            for (; i < 5; i++)
            {
                GUI.DrawTexture(center, starEmptyTexture);
                center.x += starEmptyTexture.width + 5;
            }
        }
	}

    // Función utilizada para pintar en pantalla el velocímetro y la medida de su aguja
	private void DrawVelocimeter()
	{
		// Pintamos el velocímetro
		float maxSpeed = 100;
		// markAngle is the angle of the needle at zero speed; the needle sweeps 360 - 2 *
		// markAngle degrees up to maxSpeed.
		float markAngle = 45;

        // El tipo de velocímetro a mostrar depende del tier en el que nos encontramos. Por tanto, pintamos el velocímetro correspondiente
        // y marcamos la máxima velocidad a mostrar con esa imagen para saber cuál debe ser el ángulo a medir el valor de la aguja
        if (missionControl.CurrentTier == 0)
        {
            GUI.DrawTexture(new Rect(xmargin, Screen.height - velocimeterTexture0.height - ymargin, velocimeterTexture0.width, velocimeterTexture0.height), velocimeterTexture0);
            maxSpeed = 140;
            markAngle = 45;
        } 
        else if (missionControl.CurrentTier == 1)
        {
            GUI.DrawTexture(new Rect(xmargin, Screen.height - velocimeterTexture1.height - ymargin, velocimeterTexture1.width, velocimeterTexture1.height), velocimeterTexture1);
            maxSpeed = 180;
            markAngle = 45;
        } 
        else if (missionControl.CurrentTier == 2)
        {
            GUI.DrawTexture(new Rect(xmargin, Screen.height - velocimeterTexture2.height - ymargin, velocimeterTexture2.width, velocimeterTexture2.height), velocimeterTexture2);
            maxSpeed = 220;
            markAngle = 20;
        } 
        else
        {
            GUI.DrawTexture(new Rect(xmargin, Screen.height - velocimeterTexture3.height - ymargin, velocimeterTexture3.width, velocimeterTexture3.height), velocimeterTexture3);
            maxSpeed = 280;
            markAngle = 45;
        }

        // Estimación del rango en grados en el que se moverá la aguja del velocímetro
		float totalAngle = 360-markAngle*2;

        // Almacenamos la matriz de configuración de la GUI antes de hacer ninguna modificación
		Matrix4x4 previousMatrix = GUI.matrix;
        // Cargamos el rectángulo en el que se situará la aguja
		Rect rect = new Rect(xmargin, Screen.height - velocimeterMarkTexture.height - ymargin, velocimeterMarkTexture.width, velocimeterMarkTexture.height);
        // Calculamos la velocidad actual del taxi en km/h
		float velo = carDynamics.velo*3.6f;
        // Calculamos la fracción del recorrido de la aguja correspondiente a la velocidad actual
		float speedFraction = Mathf.Clamp(velo / maxSpeed, 0.0f, 1.0f);
        // Aplicamos la rotación de la aguja sobre el pivote, centro de la aguja
		GUIUtility.RotateAroundPivot(speedFraction * totalAngle + markAngle, new Vector2(rect.x + rect.width * 0.5f, rect.y + rect.height * 0.5f));
        // Pintamos la aguja en el velocímetro
		GUI.DrawTexture(rect, velocimeterMarkTexture);
        // Dejamos la matriz de configuración de la GUI tal cual se encontraba antes de salir de la función
		GUI.matrix = previousMatrix;
        // Pintamos el texto de la velocidad actual del taxi
		GUI.Label(new Rect(rect.width + xmargin - 10, Screen.height - ymargin - 50, 130, 30), velo.ToString("000") + " km/h", textStyle);
	}

    // Función encargada de pintar en pantalla el indicador de nivel (tiers) correspondiente a la medida del dinero actual respecto al 
    // necesario para el siguiente tier y los textos de tier actual respecto al total de tiers
	private void DrawLevel()
	{
		// Pintamos el marcador y la barra (la barra representa el porcentaje de dinero que poseemos para pasar al siguiente tier)
		GUI.DrawTexture(new Rect(xmargin, ymargin, levelTexture.width, levelTexture.height), levelTexture);
        // Fraction of the next tier's price that has been earned, used as the bar's width factor;
        // for example, 500 out of 2000 fills a quarter of the bar.
        float money = 0.0f;
        switch (missionControl.CurrentTier)
        {
            case 0:
				// Not clamped, so money above the price draws the bar wider than its frame; a tier
				// price of 0 gives an infinite or NaN width.
				money = missionControl.CurrentMoney / (float)missionControl.tier1Price;
				break;

			case 1:
				money = missionControl.CurrentMoney / (float)missionControl.tier2Price;
				break;

			case 2:
				money = missionControl.CurrentMoney / (float)missionControl.tier3Price;
				break;

            // The last tier has no further target, so the bar is shown full.
            case 3:
                money = 1;
                break;
        }
		GUI.DrawTexture(new Rect(xmargin+12, ymargin+25, levelProgressTexture.width*money, levelProgressTexture.height), levelProgressTexture);

        // Pintamos el texto correspondiente a los tiers del nivel (1/4, 2/4, ...)
		GUI.Label(new Rect(xmargin*2, 90, 150, 40), Localization.instance.Get("ID_TAXSCR_005") + " " + (missionControl.CurrentTier+1)+"/4", textStyle);
	}

    // Función encargada de manejar el pintado en pantalla de la misión
	private void DrawMission()
	{
        if (missionControl.CurrentMission != null)
        {
            // Pintamos la misión (el color corresponde al tipo de misión)
            if (missionControl.CurrentMission.Type == MissionType.GoTo) {
                GUI.DrawTexture(new Rect(xmargin*2 + levelTexture.width, ymargin, missionGrisTexture.width, missionGrisTexture.height), missionGrisTexture);

                GUI.DrawTexture(new Rect(Screen.width - missionTimeTexture.width - xmargin, ymargin, missionTimeTexture.width, missionTimeTexture.height), missionTimeTexture);
                GUI.Label(new Rect(Screen.width - missionTimeTexture.width - xmargin + 15, ymargin+35, 100, 30), Localization.instance.Get("ID_GAME_005"), textStyle);
                GUI.Label(new Rect(Screen.width - missionTimeTexture.width - xmargin + 25, ymargin+75, 100, 30), SecondsToString(missionControl.CurrentMission.CurentTime), textStyle);
            }
            else if (missionControl.CurrentMission.Type == MissionType.GoToTime)
            {
                GUI.DrawTexture(new Rect(xmargin * 2 + levelTexture.width, ymargin, missionRojoTexture.width, missionRojoTexture.height), missionRojoTexture);

                GUI.DrawTexture(new Rect(Screen.width - missionAgainstTimeTexture.width - xmargin, ymargin, missionAgainstTimeTexture.width, missionAgainstTimeTexture.height), missionAgainstTimeTexture);
                GUI.Label(new Rect(Screen.width - missionAgainstTimeTexture.width - xmargin + 15, ymargin+35, 100, 30), Localization.instance.Get("ID_GAME_005"), textStyle);
                // Time left for a timed trip; once it reaches zero it shows 00:00 in red instead
                // of going negative.
                float currentTime = (missionControl.CurrentMission.TimeToArrive - missionControl.CurrentMission.CurentTime);
                if( currentTime > 0 )
                {
                    textStyle.normal.textColor = Color.yellow;
                    GUI.Label(new Rect(Screen.width - missionAgainstTimeTexture.width - xmargin + 25, ymargin+75, 100, 30),SecondsToString(currentTime), textStyle);
                }
                else
                {
                    textStyle.normal.textColor = Color.red;
                    GUI.Label(new Rect(Screen.width - missionAgainstTimeTexture.width - xmargin + 25, ymargin+75, 100, 30), "00:00", textStyle);
                }
                // textStyle is shared with the other HUD labels, so its colour has to go back to
                // white after each timed label.
                textStyle.normal.textColor = Color.white;
            }
            else
            {
                GUI.DrawTexture(new Rect(xmargin*2 + levelTexture.width, ymargin, missionVerdeTexture.width, missionVerdeTexture.height), missionVerdeTexture);
                
                GUI.DrawTexture(new Rect(Screen.width - missionTimeTexture.width - xmargin, ymargin, missionTimeTexture.width, missionTimeTexture.height), missionTimeTexture);
                GUI.Label(new Rect(Screen.width - missionTimeTexture.width - xmargin + 15, ymargin+35, 100, 30), Localization.instance.Get("ID_GAME_005"), textStyle);
                GUI.Label(new Rect(Screen.width - missionTimeTexture.width - xmargin + 25, ymargin+75, 100, 30), SecondsToString(missionControl.CurrentMission.CurentTime), textStyle);
            }
        }
	}

    // Función que se invoca cuando se reanuda el juego desde, por ejemplo, el menú pausa (cuando éste se muestra por haber pulsado Escape)
	private void OnResumeGame()
	{
        // Unlike closing a message window with a key, this does not reset timeScale; whoever
        // sends this event is expected to do that.
        showStartMission = showEndMission = showWelcome = showReward = false; // On Off message
        showGui = true; // On Off gui
        miniMap.enableMinimap = true; // On Off Minimap
        Screen.showCursor = false; // Now we have to control the taxy
        EnableTaxi(true);
        ShowTaxi(true);
	}

    // Función que se invoca cuando se ha empezado una misión
	private void OnMissionStart(Mission mission)
	{
		// Hides the HUD and freezes the taxi physics while the mission-start window is shown; the
		// next key press undoes this in OnFrame.
		showGui = showEndMission = showWelcome = showReward = false; // On Off message
		showStartMission = true; // On Off gui
        miniMap.enableMinimap = false; // On Off Minimap
		EnableTaxi(false);
	}

    // Función que se invoca cuando se ha concluido una misión
	private void OnMissionEnd(Mission mission, int stars, bool newCar)
	{
        showGui = showStartMission = showEndMission = showWelcome = showReward = false; // On Off message
        miniMap.enableMinimap = false; // On Off Minimap

        // Si la recompensa de la misión es un coche nuevo (cambio de tier), buscamos el taxi nuevo de ese tier
        // y mostramos la ventana de recompensa; si no, mostramos la puntuación obtenida
        if (newCar) {
            // A new tier replaces the taxi, so the old references are dropped and the current
            // "Player" object is looked up again.
            vehiclePlayer = null;
            carDynamics = null;

            GameObject aux = GameObject.FindGameObjectWithTag("Player");
            if (aux != null){
                vehiclePlayer = aux.GetComponentInChildren<VehiclePlayer>();
            }
            // Throws if the new taxi is not already tagged "Player" when this event is raised.
            carDynamics = vehiclePlayer.GetComponent<CarDynamics>();

            showReward = true;
        } else {
            showEndMission = true;
            // Limits the star count to the five slots the window has.
            nstars = MathHelper.Clamp(stars, 0, 5);
        }

		EnableTaxi(false);
	}

    // Función que se invoca cuando vamos a cambiar de tier
    private void OnTierPreChange()
    {
        // Clears the old taxi's references before it is replaced; they stay null until
        // OnMissionEnd finds the new taxi, and DrawVelocimeter would throw if the HUD were drawn
        // in between.
        vehiclePlayer = null;
        carDynamics = null;
    }
	
    // Función que realiza la activación/desactivación de la visibilidad del taxi
	private void ShowTaxi(bool show)
	{
		GameObject aux = GameObject.FindGameObjectWithTag("Player");

		if( aux != null )
		{
			Renderer[] ren = aux.GetComponentsInChildren<Renderer>();

			foreach(Renderer r in ren)
			{
				r.enabled = show;
			}
		}
	}

    // Función encargada de activar o desactivar el taxi en función de los parámetros pasados
	private void EnableTaxi(bool enable)
	{
		GameObject aux = GameObject.FindGameObjectWithTag("Player");
		
		if( aux != null )
		{
			Rigidbody[] bodies =aux.GetComponentsInChildren<Rigidbody>();
			
			foreach(Rigidbody r in bodies)
			{
				// A kinematic Rigidbody is not moved by physics, which holds the taxi still while
				// a window is open.
				r.isKinematic = !enable;
			}
		}
	}

    // Función que retorna en formato mm:ss de minutos:segundos el parámetro pasado (en forma de segundos)
	private string SecondsToString(float secs)
	{
		// Only the Minutes and Seconds parts are shown, so 3700 seconds shows as 01:40; hours are
		// dropped and fractions of a second are truncated.
		TimeSpan time = TimeSpan.FromSeconds(secs);
		return time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
	}
}
