/*
 * Snaps a horizontal ScrollRect so that one child screen sits centred, and scales and shifts every
 * screen by its distance from the content position. Initialize collects the content's children and
 * works out a target content position for each screen through SetContent; Update does nothing
 * until Initialize has run. Each frame Update finds the nearest screen and, once a drag has ended
 * and the velocity has dropped, lerps the content to the target screen, then resizes all screens.
 * Drag callbacks cancel the lerp and re-arm snapping through _startDrag. A new snap target raises
 * OnSnap with its index, and a new nearest screen plays the sound and may trigger haptics.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine.UI.Extensions
{	
	[RequireComponent(typeof(ScrollRect))]
	[AddComponentMenu("Layout/Extensions/Horizontal Scroll Snap")]
	public class HorizontalScrollSnap : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler
	{
		public SaveDataDirector saveDataDirector;
		
		private Transform _screensContainer;
		private List<Vector3> _positions;

		private ScrollRect _scroll_rect;
		
		private AudioSource _snapSound;

		private ContentScreen _lt;
		/// <summary>
		/// OnSnap fires only when the target really changes, and it passes the new target's index
		/// in _contentScreens.
		/// </summary>
		private ContentScreen _lerp_target
		{
			get
			{
				return _lt;
			}
			set
			{
				if(_lt != value)
				{
					_lt = value;
					OnSnap(this, _contentScreens.IndexOf(_lerp_target));
				}
			}
		}
		
		
		private ContentScreen _cct;

		private int _startingScreen = 1;

		/// <summary>
		/// The first assignment from null is silent. Later changes play the snap sound and trigger
		/// haptics unless vibration is muted, so saveDataDirector must be assigned by then.
		/// </summary>
		private ContentScreen _closestContentScreen
		{
			get => _cct;
			set
			{
				if (_cct != value)
				{
					if (_cct == null)
					{
						_cct = value;
					}
					else
					{
						_cct = value;
						if (_snapSound != null)
						{
							_snapSound.Play();
						}

						if (!saveDataDirector.GetVibrationMute())
						{
							iOSHapticController.instance.TriggerSelectionChange();
						}
					}
				}
			}
		}
		
		private List<ContentScreen> _contentScreens = new List<ContentScreen>();
		public float lerpSpeed = 400f;
		public int VelocityThreshold = 500;
		public int OnSnapVelocityThreshold = 2000;
		public delegate void OnSnapEventHandler(object sender, int selectedIndex);
		public event OnSnapEventHandler OnSnap = delegate {};
		[Tooltip("Minimum size for theme")] public float minSize = .4f;
		[Tooltip("Maximum offset for themes")] public float maxOffset = 50;
		[Tooltip("Offset curve for themes")] public AnimationCurve offsetCurve;
		
		private float _startTime;
		private float _journeyLength;
		private bool _lerp;
		private float _maxDistance = 1000;
		private int _containerSize;
		private bool _initialized = false;
		private ContentScreen _currentScreen;
		private bool _startDrag = true;
		private Vector3 _startPosition = new Vector3();
		
		public void Initialize(AudioSource snapSound = null)
		{				
			_snapSound = snapSound;
			_scroll_rect = gameObject.GetComponent<ScrollRect>();
			_screensContainer = _scroll_rect.content;
			_positions = new List<Vector3>();
			var screens = new List<GameObject>();
			
			foreach(Transform screen in _screensContainer.transform)
				screens.Add(screen.gameObject);
			
			// Half the viewport width plus the first screen's minWidth, e.g. 800 / 2 + 300 = 700.
			// Reading screens[0] requires the content to have at least one child.
			_maxDistance = (GetComponent<RectTransform>().rect.width / 2) +
			               (screens[0].GetComponent<LayoutElement>().minWidth);
			
			SetContent(screens);

			_lerp = false;
			_initialized = true;
		}

		/// <summary>
		/// Moves the content to the screen at once, with no lerp. Setting the target can raise
		/// OnSnap.
		/// </summary>
		public void SetSelectedIndexPosition(int index)
		{
			_lerp_target = _contentScreens[index];
			_screensContainer.localPosition = _lerp_target.Position;
		}
		
		private void Update()
		{
			if (!_initialized) return;
			_closestContentScreen = FindClosestFrom(_screensContainer.localPosition,_contentScreens);
			
			if (_lerp == false)
			{
				// The target follows the nearest screen only below OnSnapVelocityThreshold, so a
				// fast flick does not fire OnSnap for each screen it passes.
				if (Math.Abs(_scroll_rect.velocity.x) < OnSnapVelocityThreshold)
				{
					_lerp_target = _closestContentScreen;
				}
			}

			if (_lerp == false && _scroll_rect.horizontal)
			{
				// _startDrag is set again in OnEndDrag, so a snap starts only after release, once
				// the velocity has decayed below VelocityThreshold.
				if (Math.Abs(_scroll_rect.velocity.x) < VelocityThreshold && _startDrag)
				{
					_startTime = Time.time; 
					_journeyLength = Vector3.Distance(_screensContainer.localPosition ,_lerp_target.Position); 
					
					// failsafe so the rect won't get stuck
					if (_journeyLength > 0)
					{
						_lerp = true;
					}
					_currentScreen = _lerp_target;
				}
			}

			if (_lerp)
			{	
				var distance = Vector3.Distance(_screensContainer.localPosition, _lerp_target.Position);
				// The fraction grows with time and Lerp starts from the current position, so the
				// motion eases out. With lerpSpeed 400 and a 200 unit journey, t reaches 1 after
				// 0.5 s, and Vector3.Lerp clamps it there.
				var distCovered = (Time.time - _startTime) * lerpSpeed;
				var fracJourney = distCovered / _journeyLength;

				_screensContainer.localPosition = Vector3.Lerp(_screensContainer.localPosition, 
					_lerp_target.Position, 
					fracJourney
				);
				
				// Clearing _startDrag here stops a new snap from starting until the next drag
				// ends.
				if (distance < .005f)
				{
					_lerp = false;
					_startDrag = false;

				}
			}
			
			// Sizes are refreshed every frame, whether or not a lerp is running.
			SetContentSizes(_screensContainer.localPosition);
		}

		public void SetContentSizes(Vector3 containerPosition)
		{
			int direction = 1;
			float distance = 0;
			
			foreach (var cs in _contentScreens)
			{
				distance = Vector3.Distance(containerPosition, cs.Position);
				// The direction is -1 when the content sits right of the screen's position, and 1
				// otherwise.
				direction = (containerPosition.x - cs.Position.x) > 0 
					? -1 
					: 1;
				
				SetContentSizeAndOffset(cs, distance, direction);
			}
		}

		private void SetContentSizeAndOffset(ContentScreen cs, float distance, int direction)
		{
			// Screens farther than twice _maxDistance keep whatever scale and offset they last
			// had.
			if (!(distance > _maxDistance * 2)) // get the panel offset for the inner content
			{
				var rt = cs.GameObject.transform.GetChild(0).GetComponent<RectTransform>();
				var normalizedPosition = distance / _maxDistance;
				var reverseNormalized = 1 - normalizedPosition;
				// Scale falls linearly from 1 at distance 0 to minSize at _maxDistance. With
				// minSize .4, _maxDistance 700 and distance 350: 0.6 × 0.5 + 0.4 = 0.7. Past
				// _maxDistance it falls below minSize.
				var modifiedScale = ((1 - minSize) * reverseNormalized) + minSize;
				var newScale = new Vector3(modifiedScale, modifiedScale, 1);

				rt.localScale = newScale;

				// 1 - reverseNormalized is just normalizedPosition, so the curve is sampled by
				// relative distance.
				var maxOffsetForPosition = offsetCurve.Evaluate(1 - reverseNormalized);
				var newOffset = maxOffset * maxOffsetForPosition * direction;
				rt.anchoredPosition = new Vector2(newOffset, rt.anchoredPosition.y);
			}
		}

		public Transform GetScreenContainer()
		{
			return _screensContainer;
		}

		/// <summary>
		/// It fetches the ScrollRect itself, so it works before Initialize. _contentScreens and
		/// _positions are left as they are.
		/// </summary>
		public void DeleteContent()
		{
			_scroll_rect = gameObject.GetComponent<ScrollRect>();
			_screensContainer = _scroll_rect.content;

			foreach(Transform screen in _screensContainer.transform)
				Destroy(screen.gameObject);
		}

		/// <summary>
		/// Relies on Initialize having fetched _scroll_rect and created _positions.
		/// </summary>
		public void SetContent(List<GameObject> contentObjects)
		{
			_contentScreens.Clear();
			_positions.Clear();
			contentObjects.ForEach((co) => {
				_contentScreens.Add(new ContentScreen()
				{
					GameObject = co,
				});
			});

			if (_contentScreens.Count > 0)
			{
				print(_screensContainer.GetComponent<RectTransform>().rect.width);
				
				_scroll_rect.horizontalNormalizedPosition = 0;

				var itemWidth = contentObjects[0].GetComponent<LayoutElement>().minWidth +
				                _screensContainer.GetComponent<HorizontalLayoutGroup>().spacing;

				// Centres the screen positions around zero. With 3 items and itemWidth 320: 480 -
				// 160 = 320, giving positions 320, 0 and -320, so later screens need the content
				// moved further left.
				var ItemPosition = itemWidth * _contentScreens.Count / 2 - itemWidth / 2;
				
				for (int i = 0; i < _contentScreens.Count; i++)
				{
					var nextPosition = new Vector3(ItemPosition - itemWidth * i, 0);
					_positions.Add(nextPosition);
					_contentScreens[i].Position = nextPosition;
				}
			}
			
			// set first as selected
			SetCurrentScreen(0);
			
			// With _startingScreen 1 this is always 0, the left end.
			_scroll_rect.horizontalNormalizedPosition = _contentScreens.Count > 1 ? (float)(_startingScreen - 1) / (_contentScreens.Count - 1) : 0;
			
			_containerSize = (int)_screensContainer.gameObject.GetComponent<RectTransform>().offsetMax.x;
		}

		public void SetCurrentScreen(int index)
		{
			this._lerp = true;
			// Setting _lerp makes Update animate toward this target on its next frame.
			_lerp_target = _contentScreens[index] ?? _currentScreen ?? _contentScreens[0];
			_currentScreen = _lerp_target;
		}
		
		/// <summary>
		/// The nearest point is found in _positions and then mapped back to its screen by exact
		/// Vector3 equality. If no screen matches, the first screen is returned.
		/// </summary>
		private ContentScreen FindClosestFrom(Vector3 start, List<ContentScreen> contentScreens)
		{
			Vector3 closest = Vector3.zero;
			var distance = Mathf.Infinity;
			foreach (Vector3 position in _positions)
			{	
				// quick screen center test
				if (Vector3.Distance(start, position) < distance)
				{
					distance = Vector3.Distance(start, position);
					closest = position;
				}	
			}
			
			return contentScreens.FirstOrDefault((cs) => cs.Position == closest) ?? contentScreens[0];
		}

		public GameObject CurrentScreen()
		{
			return _currentScreen.GameObject;
		}

		public IEnumerable<GameObject> GetScreens()
		{
			return _contentScreens.Select((cs) => cs.GameObject);
		}

		public void OnBeginDrag(PointerEventData eventData)
		{
			_startPosition = _screensContainer.localPosition;
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			_startDrag = true;
		}

		/// <summary>
		/// Dragging cancels any lerp. The first OnDrag after a release records the start position
		/// and clears _startDrag, so snapping waits for OnEndDrag.
		/// </summary>
		public void OnDrag(PointerEventData eventData)
		{
			_lerp = false;
			if (_startDrag)
			{
				OnBeginDrag(eventData);
				_startDrag = false;
			}
		}
		
		/// <summary>
		/// Pairs a screen object with the content position that centres it.
		/// </summary>
		class ContentScreen
		{
			public GameObject GameObject;
			public Vector3 Position;
		}
	}
}
