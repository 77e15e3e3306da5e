/*
 * Holds one dummy's state in the base data manager. The file name is set from the dummy type
 * before loading on enable, and single body-part slots are read or written by reflection.
 */
using UnityEngine;

public class DummySelect : DataManager<DummyStateData>
{
    [SerializeField]
    private DummyType _dummyType;

    public DummySelect() : base(string.Empty, new DummyStateData(), "dat")
    {
    }

    public DummyType Type
    {
        get
        {
            return _dummyType;
        }
    }

    void OnEnable()
    {
        _fileName = _dummyType.ToString();
        Load();
    }

    public BodyPartData GetDataByBodyPart(BodyPart part)
    {
        return (BodyPartData)Data.GetType().GetField(part.ToString()).GetValue(Data);
    }
    public void SetDataByBodyPart(BodyPartData data, BodyPart part)
    {
        Data.GetType().GetField(part.ToString()).SetValue(Data, data);
        // Each write saves immediately.
        Save();
    }

}
