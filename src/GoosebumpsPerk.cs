/*
 * Shows the blood window while the local user stands close in front of the maniac. Init finds the
 * maniac among all users and caches both transforms. PassiveCondition then measures distance and
 * angle against those transforms each time it is read.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Goosebumps", menuName = "Perks/Survivor/Goosebumps")]
public class GoosebumpsPerk : PassivePerk
{
    [SerializeField]
    private float cooldown = 60;
    [SerializeField]
    private float radius = 10;

    private float effectTime = 1f;
    private float angle = 30f;
    private Window blood;
    private Transform maniac;
    private Transform myUser;

    public override float PassiveTime { get { return effectTime; } }

    public override float PassiveCooldownTime { get { return cooldown; } }

    public override bool PassiveCondition
    {
        get
        {
            // Outside a room, or when no maniac was found, the condition stays false. For example,
            // with radius 10 and angle 30, a user 6 units away and 20 degrees off the maniac's
            // facing qualifies.
            if (PhotonNetwork.inRoom && maniac != null)
            {
                return ((Vector3.Distance(maniac.position, myUser.position) < radius)
                    && (Vector3.Angle(myUser.position - maniac.position, maniac.forward) < angle));
            }
            return false;
        }
    }

    protected override void BeginPassiveAction()
    {
        Window.GetWindow<BloodWindow>().Show();
    }

    protected override void EndPassiveAction()
    {
        Window.GetWindow<BloodWindow>().Hide();
    }

    protected override void Init()
    {
        foreach (var item in User.All)
        {
            if (item is Maniac)
            {
                maniac = item.transform;
            }
        }
        myUser = User.Mine.transform;
        blood = Window.GetWindow<BloodWindow>();
    }

    protected override void PassiveAction()
    {
    }
}
