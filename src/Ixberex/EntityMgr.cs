/*
 * Singleton registry that gives each registered entity a sequential ID and ticks every registered
 * entity in list order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Ixberex
{

    public class EntityMgr : TSingleton<EntityMgr>
    {
        private List<EntityBase> _entities = new List<EntityBase>();
        private int _nCounter = 0;

        public void RegisterEntity(EntityBase entity)
        {
            // IDs start at 0 and the counter only grows, so the ID of an unregistered entity is
            // never reused.
            entity.EntityID = _nCounter++; 
            _entities.Add(entity);
        }

        public void UnRegisterEntity(EntityBase entity)
        {
            _entities.Remove(entity);
            entity.Dispose();
        }

        public void Tick(float fDeltaTime)
        {
            for (int i = 0; i < _entities.Count; i++)
            {
                _entities[i].Tick(fDeltaTime);
            }
        }
    }
}
