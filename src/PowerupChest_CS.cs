using UnityEngine;
using DG.Tweening;

public class PowerupChest_CS : MonoBehaviour
{
    [SerializeField]
    private Transform _leftWing;
    [SerializeField]
    private Transform _rightWing;
    private Camera _camera;

    public GameObject explosion;
    public SpriteRenderer sprite;

    private GameObject _pivot;

    private bool _isFlying;

    private ChestManager_CS ChestManager { get { return GameController_CS.Instance.chestManager; } }

    public bool IsFlying { get { return _isFlying; } }

    private void Awake()
    {
        _isFlying = true;
    }

    private void Start()
    {
        _camera = Camera.main;

        AnimateWings();

        // random position out of screen, 1.2 viewports from its centre
        transform.position = _camera.ViewportToWorldPoint((Vector3)(Random.insideUnitCircle.normalized * 1.2f) + new Vector3(0.5f, 0.5f, 0));
        Vector3 pos = transform.position;
        // Mirrored to a positive y so the chest never starts below the bottom edge.
        pos.y = Mathf.Abs(pos.y);
        pos.z = 0;
        transform.position = pos;

        // chest oscilate
        transform.Rotate(new Vector3(0, 0, -15));
        transform.DORotate(new Vector3(0, 0, 15), 2).SetLoops(-1, LoopType.Yoyo);

        // chest moves randomly on screen, then flies away
        _pivot = new GameObject("ChestPivot");
        MoveOnScreen(new Vector3(Random.value, Random.value, 0), 0);
    }

    private void Update()
    {
        // Lerp by deltaTime closes a fraction of the remaining gap each frame, so the chest trails
        // the pivot and eases in.
        transform.position = Vector3.Lerp(transform.position, _pivot.transform.position, Time.deltaTime);
    }

    private void OnDestroy()
    {
        // The pivot is a scene object of its own, so it goes with the chest.
        Destroy(_pivot);
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.layer == LayerMask.NameToLayer("Player"))
        {
			// Reward is granted before the object is destroyed, using the current level.
			ChestTaken();

            GameObject effect = Instantiate(explosion, transform.position, explosion.transform.rotation);
            effect.SetActive(true);
			SFXManagerFatine_CS.Instance.PowerUp();

			_isFlying = false;
            Destroy(gameObject);
        }
    }

	private void ChestTaken()
	{
        ChestManager.TakeChest(GameController_CS.Instance.GetLevel());
	}

    /// <summary>
    /// wings animation
    /// </summary>
    private void AnimateWings()
    {
        // Relative yoyo loops swing each wing 40 degrees back and forth forever, in opposite
        // directions.
        _leftWing.DOLocalRotate(new Vector3(0, 0, 40), .2f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetRelative().SetEase(Ease.InOutSine);
        _rightWing.DOLocalRotate(new Vector3(0, 0, -40), .2f, RotateMode.LocalAxisAdd).SetLoops(-1, LoopType.Yoyo).SetRelative().SetEase(Ease.InOutSine);
    }

    /// <summary>
    /// moves on screen through 5 random positions, then out of screen
    /// </summary>
    private void MoveOnScreen(Vector3 position, int count)
    {
        // Counts 0 to 4 give five on-screen targets; the sixth move sends the pivot from the
        // viewport's centre along a normalized direction times 1.3, beyond its edge, and clears
        // IsFlying.
        if (count > 4)
        {
            Vector2 randomPos = Random.insideUnitCircle.normalized;
            Vector3 pos = _camera.ViewportToWorldPoint(new Vector3(randomPos.x, randomPos.y, 0) * 1.3f + new Vector3(0.5f, 0.5f, 0));
            pos.z = 0;
            _pivot.transform.DOMove(pos, 2).OnComplete(() => _isFlying = false);
        } else
        {
            Vector3 pos = _camera.ViewportToWorldPoint(position);
            pos.z = 0;
            _pivot.transform.DOMove(pos, 2).OnComplete(() => MoveOnScreen(new Vector3(Random.value, Random.value, 0), count + 1)).SetEase(Ease.Linear);
        }
    }
}
