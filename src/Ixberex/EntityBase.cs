/*
 * Lifecycle hooks for entity components. BaseComponent stores its owner in InitComponent and gives
 * empty virtual start, tick, destroy and gizmo methods for subclasses to override. EntityFSMCompo
 * builds a state machine for its owner in InitComponent and advances it on every Tick, so
 * InitComponent has to run first. EntityRenderCompo takes its loader at construction, and
 * EntityData only keeps its owner.
 */
using UnityEngine;

namespace Ixberex
{
    public class BaseComponent
    {
        protected EntityBase    m_Owner;

        public virtual void InitComponent(EntityBase owner)
        {
            m_Owner = owner;
        }

        public virtual void Start()
        {

        }

        public virtual void Tick(float deltaTime)
        {

        }

        public virtual void OnDestory()
        {

        }

        public virtual void OnDrawGizmos()
        {
            
        }
    }

    public class EntityFSMCompo : BaseComponent
    {
        protected FSMStateMachine<EntityBase> m_FSMEntity;

        public FSMStateMachine<EntityBase> fsmMachine { get { return m_FSMEntity; } }

        public override void InitComponent(EntityBase owner)
        {
            // The base call has to come first because the state machine below is built from
            // m_Owner, which stays null until the base method sets it.
            base.InitComponent(owner);
            m_FSMEntity = new FSMStateMachine<EntityBase>(m_Owner);
            m_FSMEntity.stateFactory = new FSMStateFactory<EntityBase>(false);
        }

        public override void Tick(float deltaTime)
        {
            if (m_FSMEntity != null)
            {
                m_FSMEntity.UpdateState(deltaTime);
            }
        }
    }
    
    public class EntityRenderCompo : BaseComponent
    {
        protected ResLoader m_Loader;

        public EntityRenderCompo(ResLoader loader)
        {
            m_Loader = loader;
        }

        public override void OnDestory()
        {

        }
    }
    
    public class EntityData
    {
        protected EntityBase m_Owner;

        public EntityData(EntityBase owner)
        {
            m_Owner = owner;
        }
    }
}
