/*
 * Declares a component that moves a selected model along a direction vector. It also draws,
 * updates and deletes x, y, z and center gizmo objects, built from a prefab under a parent.
 */
using UnityEngine;

public interface IModelTransformer {
    GameObject MainCamera { get; set; }
    GameObject SelectedModel { get; set; }
    Material MaterialBuffer { get; set; }
    float MoveSens { get; set; }
    Material[] GizmoMaterials { get; set; }
    GameObject XGizmo { get; set; }
    GameObject YGizmo { get; set; }
    GameObject ZGizmo { get; set; }
    GameObject CenterGizmo { get; set; }
    GameObject GizmoParent { get; set; }
    GameObject GizmoPrefab { get; set; }

    void AxisMovement(Vector3 dir);
    void DrawGizmos();
    void UpdateGizmos();
    void DeleteGizmos();
}
