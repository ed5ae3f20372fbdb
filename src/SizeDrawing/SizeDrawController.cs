/*
 * Central static hub for a drawing session. Input fields and displays register here, and
 * activators raise a reader type. OnInputActivate then adds the matching PointReader component to
 * the controller's object and wires its preview and set-point events. Set points go to the loaded
 * building's FloorsBuilder. After that, LastPosition and LastDirection are updated for
 * SizeDrawMath, and each registered display that is not an input of the current reader is
 * refreshed. EndDrawing disposes the reader, resets the shared state, stops building and raises
 * OnDrawingEnds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using SizeDrawing.Inputs;
using SizeDrawing.Inputs.StaticInputs;
using SizeDrawing.Inputs.Readers;
using SizeDrawing.Inputs.DynamicInputs;
using SizeDrawing.Interfaces;
using Garlarel;
using System.Linq;

namespace SizeDrawing
{
    public class SizeDrawController : MonoBehaviour
    {
        [Header("Debug")]
        [SerializeField] private Vector3 _lastPosition;
        [SerializeField] private Vector3 _lastDirection = Vector3.right;
        [SerializeField] private float _currentHeight;

        /// <summary>
        /// Static copy of the serialized _camera, assigned in Start.
        /// </summary>
        public static Camera Camera;
        [SerializeField] private Camera _camera;

        /// <summary>
        /// Holds one input per concrete type. RegisterInput keeps the first instance of a type and
        /// ignores later ones.
        /// </summary>
        private static Dictionary<Type, IDrawDataInput> _inputs;

        /// <summary>
        /// Inputs of the active reader that are also displays; UpdateDisplays skips these.
        /// </summary>
        private static HashSet<IDrawDataDisplay> _currentReaderDisplays;
        private static HashSet<IDrawDataDisplay> _allDisplays;

        /// <summary>
        /// Set by the first activation and cleared by EndDrawing, so StartBuilding and
        /// OnDrawingBegins run once per session.
        /// </summary>
        private bool _isBuildStarted;

        private static SizeDrawController _instance;
        private static FloorsBuilder _floorsBuilder;

        public void Start()
        {
            // A second controller destroys itself and leaves _instance to the first.
            if(_instance != null)
            {
                Destroy(this);
                return;
            }
            _instance = this;
            LastPosition = _lastPosition;
            LastDirection = Vector3.forward;
            CurrentHeight = _currentHeight;

            Camera = _camera;
        }

        /// <summary>
        /// These static values are the reference frame that SizeDrawMath uses for relative
        /// distances and angles.
        /// </summary>
        public static Vector3 LastPosition { get; private set; }
        public static Vector3 LastDirection { get; private set; }
        public static Vector3 PreviewPoint { get; private set; }
        public static float CurrentHeight { get; private set; }
        public static PointReader CurrentPointInput { get; private set; }

        public static event Action OnDrawingBegins;
        public static event Action OnDrawingEnds;
        public static event Action OnPointSet;

        public static void RegisterActivator(IDrawInputActivator activator)
        {
            activator.InputActivated += OnInputActivate;
        }
        public static void RegisterInput(IDrawDataInput input)
        {
            if(_inputs == null)
            {
                _inputs = new Dictionary<Type, IDrawDataInput>();
            }
            // Keyed by runtime type, because GetInputsForReader looks inputs up by the types in a
            // reader's RequiredInputs.
            Type type = input.GetType();

            if (!_inputs.ContainsKey(type))
            {
                _inputs.Add(type, input);
            }
        }
        public static void RegisterDisplay(IDrawDataDisplay display)
        {
            if (_allDisplays == null)
            {
                _allDisplays = new HashSet<IDrawDataDisplay>();
            }
            _allDisplays.Add(display);
        }
        public static void DisposeDisplay(IDrawDataDisplay display)
        {
            if(_allDisplays == null)
            {
                return;
            }
            _allDisplays.Remove(display);
        }
        public static void DisposeInput(IDrawDataInput input)
        {
            if (_inputs == null)
            {
                return;
            }
            // Removes whatever input is stored under this type, even if it is a different instance
            // of that type.
            Type type = input.GetType();
            if(_inputs.ContainsKey(type))
                _inputs.Remove(type);
        }
        public static void DisposeActivator(IDrawInputActivator activator)
        {
            activator.InputActivated -= OnInputActivate;
        }
        public static void DisposeReader()
        {
            // Requires a current reader; EndDrawing checks for null before calling.
            CurrentPointInput.DisposeInput();
            CurrentPointInput = null;
        }
        public static void OnInputActivate(Type activatorType)
        {
            // A session starts only when no reader exists and building has not begun; later
            // activations only swap readers.
            if (CurrentPointInput == null && !_instance._isBuildStarted)
            {
                _instance._isBuildStarted = true;
                SceneLoader.LoadedBuilding.FloorsBuilder.StartBuilding();
                OnDrawingBegins?.Invoke();
            }
            PointReader pointReader;
            IDrawDataInput[] currentInput;
            // The X and Y fields map to one reader type, so switching between them keeps the
            // existing reader through the early return.
            if (activatorType == typeof(StaticField_X) || activatorType == typeof(StaticField_Y))
            {
                if(CurrentPointInput != null && CurrentPointInput.GetType() == typeof(PointReaderXYStatic))
                {
                    return;
                }
                // The reader is a component on the controller's object. Its inputs come from the
                // registry in the order of its RequiredInputs.
                PointReaderXYStatic staticReader = _instance.gameObject.AddComponent<PointReaderXYStatic>();
                currentInput = GetInputsForReader(staticReader);
                staticReader.Init(currentInput);

                pointReader = staticReader;
            }
            else if (activatorType == typeof(StaticField_D) || activatorType == typeof(StaticField_A))
            {
                if (CurrentPointInput != null && CurrentPointInput.GetType() == typeof(PointReaderDAStatic))
                {
                    return;
                }
                PointReaderDAStatic staticReader = _instance.gameObject.AddComponent<PointReaderDAStatic>();
                currentInput = GetInputsForReader(staticReader);
                staticReader.Init(currentInput);

                pointReader = staticReader;
            }
            else if (activatorType == typeof(PointReaderMouse))
            {
                if (CurrentPointInput != null && CurrentPointInput.GetType() == typeof(PointReaderMouse))
                {
                    return;
                }
                PointReaderMouse mouseReader = _instance.gameObject.AddComponent<PointReaderMouse>();
                currentInput = GetInputsForReader(mouseReader);

                mouseReader.Init(currentInput);
                // Only the mouse branch subscribes EndDrawing, so this reader can end the session
                // itself.
                mouseReader.DrawingFinished += EndDrawing;
                pointReader = mouseReader;
            }
            else if (activatorType == typeof(DynamicField_D))
            {
                if (CurrentPointInput != null && CurrentPointInput.GetType() == typeof(PointReaderDADynamic))
                {
                    return;
                }
                PointReaderDADynamic dynamicReader = _instance.gameObject.AddComponent<PointReaderDADynamic>();
                currentInput = GetInputsForReader(dynamicReader);

                // The D branch makes the reader current before Init and then starts D input. The
                // SetPointInput call at the end then returns early because this reader is already
                // current.
                SetPointInput(dynamicReader);
                dynamicReader.Init(currentInput);
                dynamicReader.StartInputD();
                pointReader = dynamicReader;
            }
            else if (activatorType == typeof(DynamicField_A))
            {
                if (CurrentPointInput != null && CurrentPointInput.GetType() == typeof(PointReaderDADynamic))
                {
                    return;
                }
                PointReaderDADynamic dynamicReader = _instance.gameObject.AddComponent<PointReaderDADynamic>();
                currentInput = GetInputsForReader(dynamicReader);
                dynamicReader.Init(currentInput);

                // The A branch initialises the reader first, then makes it current and starts A
                // input.
                SetPointInput(dynamicReader);
                dynamicReader.StartInputA();
                pointReader = dynamicReader;
            }
            else
            {
                throw new Exception("Unidentified activator");
            }
            // For the static and mouse readers, this is where the new reader replaces and disposes
            // the previous one.
            SetPointInput(pointReader);
            SetCurrentReaderDisplays(currentInput);
        }
        public static void SetCurrentReaderDisplays(IDrawDataInput[] inputs)
        {
            if (_currentReaderDisplays == null)
            {
                _currentReaderDisplays = new HashSet<IDrawDataDisplay>();
            }
            // Cleared first, so only the new reader's inputs are excluded from updates.
            _currentReaderDisplays.Clear();

            foreach(IDrawDataInput input in inputs)
            {
                if(input is IDrawDataDisplay)
                {
                    _currentReaderDisplays.Add(input as IDrawDataDisplay);
                }
            }
        }
        public static void SetPointInput(PointReader input)
        {
            // Setting the same reader again would subscribe its events a second time, so it is a
            // no-op.
            if(CurrentPointInput == input)
            {
                return;
            }
            if (CurrentPointInput != null)
            {
                CurrentPointInput.DisposeInput();
            }

            CurrentPointInput = input;
            CurrentPointInput.PointViewUpdated += SetPreviewPoint;
            CurrentPointInput.PointSetted += SetPoint;
        }
        public static void SetPoint(Vector3 point)
        {
            if(_floorsBuilder == null)
            {
                _floorsBuilder = SceneLoader.LoadedBuilding.FloorsBuilder;
            }
            _floorsBuilder.SetPoint(point);

            // Once a wall exists, the direction runs from the last wall's start to its end, and
            // the position is the preview wall's end corner. Before the first wall, the raw point
            // becomes LastPosition.
            if (_floorsBuilder.CurrentFloor.Walls.Count > 0)
            {
                Wall wall = _floorsBuilder.PreviewWall;
                Wall lastWall = _floorsBuilder.CurrentFloor.Walls.Last();

                LastDirection = lastWall.EndCorner.Position - lastWall.StartCorner.Position;
                LastPosition = wall.EndCorner.Position;
            }
            else
            {
                LastPosition = point;
            }
            
            // Raised before UpdateDisplays, so handlers that count points have updated by the time
            // displays read them.
            OnPointSet?.Invoke();

            UpdateDisplays(point);
        }
        public static void SetPreviewPoint(Vector3 point)
        {
            if (_floorsBuilder == null)
            {
                _floorsBuilder = SceneLoader.LoadedBuilding.FloorsBuilder;
            }
            // The builder can return a corrected point. PreviewPoint and the displays get that
            // corrected value, not the raw input.
            Vector3 fixedPoint = SceneLoader.LoadedBuilding.FloorsBuilder.UpdatePreviewWall(point);
            PreviewPoint = fixedPoint;

            UpdateDisplays(fixedPoint);
        }
        public static void EndDrawing()
        {
            Debug.LogWarning("Drawing ends!");

            if (CurrentPointInput != null)
            {
                DisposeReader();
            }
            // Resets the shared state so the next session starts from the origin, facing forward
            // as at Start.
            LastPosition = new Vector3(0,0,0);
            LastDirection = Vector3.forward;
            PreviewPoint = new Vector3(0, 0, 0);
            SceneLoader.LoadedBuilding.FloorsBuilder.StopBuilding();
            // Clearing the flag lets the next activation start a new session.
            _instance._isBuildStarted = false;

            OnDrawingEnds?.Invoke();
        }

        private static IDrawDataInput[] GetInputsForReader(IDrawPointReader reader)
        {
            // Every required type must have been registered through RegisterInput, or the
            // dictionary lookup throws. result[i] holds the input for requiredTypes[i].
            Type[] requiredTypes = reader.RequiredInputs;
            IDrawDataInput[] result = new IDrawDataInput[requiredTypes.Length];
            for(int i = 0; i < requiredTypes.Length; i++)
            {
                result[i] = _inputs[requiredTypes[i]];
            }
            foreach (IDrawDataInput reqInp in result)
            {
                Debug.Log((((reqInp as StaticField).gameObject.transform.parent).gameObject).name);
            }
            return result;
        }
        public static void UpdateDisplays(Vector3 worldCoorinates)
        {
            // Both sets must exist: _allDisplays after any RegisterDisplay call, and
            // _currentReaderDisplays after SetCurrentReaderDisplays, which OnInputActivate runs
            // for each new reader.
            foreach(IDrawDataDisplay display in _allDisplays)
            {
                if (!_currentReaderDisplays.Contains(display))
                {
                    display.SetDisplayData(worldCoorinates);
                }
            }
        }
    }
}
