/*
 * Holds an enemy's named local effects in two Inspector lists, one normal and one for anger. Start
 * and Init end every effect in the normal list, and SetAngerEffect switches all anger effects on
 * or off together. Name lookups search the normal list first and then the anger list.
 */
using UnityEngine;
using System.Collections.Generic;

public class EnemyLocalEffects : MonoBehaviour {
    [System.Serializable]
    public struct EffectData {
        public string Name;
        public GameObject EffectObject;
        public LocalEffectController localEffectController;
    }
    public List<EffectData> EffectList;
    public List<EffectData> AngerEffectList;

    public void Start() {
        AllLocalEffectOff();
    }
    public void Init() {
        AllLocalEffectOff();
    }

    public void SetAngerEffect(bool _flag) {
        if(_flag) {
            foreach(var element in AngerEffectList) {
                element.localEffectController.EffectOnOff(true);
            }
        } else {
            foreach(var element in AngerEffectList) {
                element.localEffectController.EffectOnOff(false);
            }
        }
    }

    public void AllLocalEffectOff() {
        foreach(var element in EffectList) {
            element.localEffectController.EndEffect();
        }
    }

    /// <summary>
    /// Returns the first match. If nothing matches, it returns a default struct whose Name,
    /// EffectObject and controller are null, so callers must check before using it.
    /// </summary>
    public EffectData GetEffectDataByName(string _name) {
        foreach(var element in EffectList) {
            if(element.Name == _name) {
                return element;
            }
        }
        foreach(var element in AngerEffectList) {
            if(element.Name == _name) {
                return element;
            }
        }
        return new EffectData();
    }
    /// <summary>
    /// Collects every match from both lists in order; the result may be empty but is never null.
    /// </summary>
    public List<EffectData> GetEffectDataListByName(string _name) {
        List<EffectData> res = new List<EffectData>();
        foreach(var element in EffectList) {
            if(element.Name == _name) {
                res.Add(element);
            }
        }
        foreach(var element in AngerEffectList) {
            if(element.Name == _name) {
                res.Add(element);
            }
        }
        return res;
    }
}
