using UnityEngine;
using DG.Tweening;


/// <summary>
/// This class has no members.
/// </summary>
public class DashboardUIController : MonoBehaviour
{}
