using System.Linq;
using UnityEngine;

/// <summary>
/// A player's finger for the tests: it keeps the hero in a column, -2 to 2, with nothing falling on
/// it. A guarded flight also keeps the hero's shield up, so a run surely reaches its boss.
/// </summary>
public static class Pilot
{
    private static readonly string[] Threats = { "Meteor", "Bomb", "EnemyBullet", "Enemy", "BombExplosion" };

    public static void Fly(float seconds, bool guarded = false, System.Func<bool> until = null)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Engine.FrameTime) && (until == null || !until()); i++)
        {
            var player = Player_CS.Instance;
            if (player != null && player.gameObject.activeInHierarchy)
            {
                Steer(player.transform.position);
                if (guarded && !player.IsShieldActive) player.ActivateShield(true);
            }
            Engine.Frame();
        }
    }

    /// <summary>Keeps the finger on the target, so the hero flies into it, until it is gone.</summary>
    public static void Catch(Component target, float seconds)
    {
        for (int i = 0; i < Mathf.RoundToInt(seconds / Engine.FrameTime) && target != null; i++)
        {
            var screen = Camera.main.WorldToScreenPoint(target.transform.position + Vector3.down * 0.5f);
            Input.HostTouch(screen.x, screen.y);
            Engine.Frame();
        }
    }

    private static void Steer(Vector3 me)
    {
        var layers = Threats.Select(LayerMask.NameToLayer).ToArray();
        var threats = Object.FindObjectsOfType<Collider2D>()
            .Where(c => c.enabled && layers.Contains(c.gameObject.layer) && c.transform.position.y > me.y - 1.5f
                && (c.gameObject.layer != layers[3] || c.transform.position.y < me.y + 2.5f))
            .Select(c => c.transform.position).ToArray();
        float Danger(float x) => threats.Where(t => Mathf.Abs(t.x - x) < 1.1f).Select(t => 20 - (t.y - me.y)).DefaultIfEmpty(0).Max();
        float here = Mathf.Round(me.x);
        float best = new[] { here, here - 1, here + 1, here - 2, here + 2, here - 3, here + 3, here - 4, here + 4 }
            .Where(x => x >= -2 && x <= 2).OrderBy(x => Danger(x)).ThenBy(x => Mathf.Abs(x - me.x)).First();
        var screen = Camera.main.WorldToScreenPoint(new Vector3(best, -3.7f, 0));
        Input.HostTouch(screen.x, screen.y);
    }
}
