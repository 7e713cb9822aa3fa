/*
 * Turns a weapon model about its vertical axis. While not dragged it turns at turnSpeed degrees
 * per second. While dragging with the left or right flag set, it turns by RotX degrees per second.
 * The flags and RotX are written by other code through the public properties.
 */
using UnityEngine;

public class WeaponRotation : MonoBehaviour
{
    public static WeaponRotation instance;
    public bool _effectedByInput;
    
    private float rotX;
    private bool _dragging;
    private bool _left;
    private bool _right;
    public float turnSpeed = 50;
    private float rotationSpeed = 20;

    public bool SwipeRight { get {  return _right; } set {  _right = value; } }
    public bool  SwipeLeft { get {  return _left; } set { _left = value; } }
    public bool  IsDragging { get { return _dragging; } set { _dragging = value; } }

    public float RotX { get { return rotX; } set { rotX = value; } }

    private void Start()
    {
        instance = this;
    }

    void Update()
    {
        if (!_dragging)
        {
            // Leaving a drag clears both flags, so the next drag starts with neither direction
            // set.
            _left = _right = false;
            transform.Rotate(Vector3.up, turnSpeed * Time.deltaTime);
        }

        if (_dragging)
        {
            if (_left)
            {
                transform.Rotate(-Vector3.up, rotX * Time.deltaTime);
            }
            else if (_right)
            {
                transform.Rotate(-Vector3.up, rotX * Time.deltaTime);
            }
        }
    }
}
