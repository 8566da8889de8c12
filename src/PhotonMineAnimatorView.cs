/*
 * Replicates a chosen set of Animator parameters from the owning client to the others in a room.
 * Each frame, the owner reads every listed parameter according to its declared type. When a value
 * differs from the last one sent, or was never sent, the owner records it and sends it by RPC.
 * Receivers apply it through the SyncAnimation overload matching the value's type.
 * SetParameterSynchronized adds parameters and ignores names already listed.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(Animator))]
[RequireComponent(typeof(PhotonView))]
public class PhotonMineAnimatorView : Photon.MonoBehaviour
{
    private Animator m_animator;

    [HideInInspector]
    [SerializeField]
    private List<SynchronizedParameter> m_SynchronizeParameters = new List<SynchronizedParameter>();
    public List<SynchronizedParameter> SynchronizeParameters
    {
        get
        {
            return m_SynchronizeParameters;
        }
    }

    /// <summary>
    /// The values match UnityEngine.AnimatorControllerParameterType; any type other than Float or
    /// Int is read as a bool.
    /// </summary>
    public enum ParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
    }

    [System.Serializable]
    public class SynchronizedParameter
    {
        public ParameterType Type;
        public string Name;
    }

    /// <summary>
    /// Last value sent for each parameter name, so unchanged values are not resent; it starts
    /// empty, so every parameter is sent on the first owned frame.
    /// </summary>
    private Dictionary<string, object> m_SentValues = new Dictionary<string, object>();

    private void Awake()
    {
        m_animator = GetComponent<Animator>();
    }

    /// <summary>
    /// The owner sends each listed parameter to the others when its value changes.
    /// </summary>
    private void Update()
    {
        if (!PhotonNetwork.inRoom || !photonView.isMine)
        {
            return;
        }

        foreach (var parameter in m_SynchronizeParameters)
        {
            object value;
            switch (parameter.Type)
            {
                case ParameterType.Float:
                    value = m_animator.GetFloat(parameter.Name);
                    break;
                case ParameterType.Int:
                    value = m_animator.GetInteger(parameter.Name);
                    break;
                default:
                    value = m_animator.GetBool(parameter.Name);
                    break;
            }

            object sent;
            if (!m_SentValues.TryGetValue(parameter.Name, out sent) || !sent.Equals(value))
            {
                m_SentValues[parameter.Name] = value;
                // Photon picks the SyncAnimation overload whose parameter types match the boxed
                // value.
                photonView.RPC("SyncAnimation", PhotonTargets.Others, parameter.Name, value);
            }
        }
    }

    public void SetParameterSynchronized(string name, ParameterType type)
    {
        // Matching is by name only, so a repeat call with a different type keeps the existing
        // entry's type.
        int index = m_SynchronizeParameters.FindIndex(item => item.Name == name);
        if (index == -1)
        {
            m_SynchronizeParameters.Add(new SynchronizedParameter() { Name = name, Type = type });
        }
    }

    [PunRPC]
    void SyncAnimation(string name, int value)
    {
        m_animator.SetInteger(name, value);
    }

    [PunRPC]
    void SyncAnimation(string name, float value)
    {
        m_animator.SetFloat(name, value);
    }

    [PunRPC]
    void SyncAnimation(string name, bool value)
    {
        m_animator.SetBool(name, value);
    }

    public virtual void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {

    }
}
