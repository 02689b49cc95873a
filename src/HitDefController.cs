/*
 * Holds the active hit definitions of one actor. Each definition is taken from ObjectPool and
 * initialised with attack data, the cached actor, an action name and a skill row. While the
 * controller is enabled, Update ticks every definition and removes each one that reports OutDate,
 * returning it to its pool. Init must run before the Add methods, because they pass the cached
 * actor. Delete returns all remaining definitions and disables the controller.
 */
using UnityEngine;
using System.Collections.Generic;
using ProtoBuf;

public class HitDefController : IPoolable
    {
        private GameActor _cacheActor;
        public bool enabled
        {
            get;
            set;
        }
        /// <summary>
        /// Create and New both enable the controller, and Delete disables it through _Reset.
        /// </summary>
        public void Create() 
        {
            enabled = true;
        }
        public void New() 
        {
            
            enabled = true;
        }

        public void Delete() 
        {
            _Reset();
        }

        List<HitDefinition> m_hitDefList = new List<HitDefinition>();
        public HitDefController()
        {
        }

        private void _Reset()
        {
            enabled = false;
            _cacheActor = null;
            // Each entry goes back to its pool before the list is cleared, so no pooled object is
            // dropped.
            for (int i = 0; i < m_hitDefList.Count; i++)
             {
                  _ClearHitDefinition(m_hitDefList[i]);
             }
            m_hitDefList.Clear();
        }

        public void Init(GameActor actor)
        {
             _cacheActor = actor;  
             enabled = true;
        }

        public void AddWarningHit(AttackDefData data, string action, data_SkillBase sktb)
        {
             // The cached actor is passed along here. It is null when Init has not been called.
             WarningHitDefinition skillDef = ObjectPool.New<WarningHitDefinition>();
             skillDef.Init(data, _cacheActor, action);
             skillDef.Skill = sktb;
             m_hitDefList.Add(skillDef);
        }
        
        public void AddHit(AttackDefData data, string action, data_SkillBase sktb)
        {
             HitDefinition skillDef = ObjectPool.New<HitDefinition>();
             skillDef.Init(data, _cacheActor, action);
             skillDef.Skill = sktb;
             m_hitDefList.Add(skillDef);
        }
        
        public void AddBulletHit(AttackDefData data, string action, data_SkillBase sktb)
        {
             BulletHitDefinition skillDef = ObjectPool.New<BulletHitDefinition>();
             skillDef.Init(data, _cacheActor, action);
             skillDef.Skill = sktb;
             m_hitDefList.Add(skillDef);
        }
        public void Update()
        {
            if (!enabled) return;
            // After RemoveAt, i-- keeps the element that shifted into slot i from being skipped.
            // For example, in [a,b,c], if b expires at i=1, c moves to index 1, i drops to 0, and
            // the next pass visits c.
            for (int i = 0; i < m_hitDefList.Count; i++)
            {
                var _hModel = m_hitDefList[i];
                _hModel.Update();
                if (_hModel.OutDate)
                {
                    _ClearHitDefinition(m_hitDefList[i]);
                    m_hitDefList.RemoveAt(i);
                    i--;
                }
            }
        }

        private void _ClearHitDefinition(HitDefinition def)
        {
             // The exact runtime type picks the pool. The first test uses typeof equality, so the
             // derived bullet and warning types fall to their own branches. A type outside these
             // three is not returned to any pool.
             var _typeM = def.GetType();
             if (_typeM == typeof(HitDefinition))
             {
                  ObjectPool.Delete<HitDefinition>(def);
             }
             else if (_typeM == typeof(BulletHitDefinition))
             {
                  ObjectPool.Delete<BulletHitDefinition>(def as BulletHitDefinition);
             }
             else if (_typeM == typeof(WarningHitDefinition))
             {
                  ObjectPool.Delete<WarningHitDefinition>(def as WarningHitDefinition);
             }
        }
    }
