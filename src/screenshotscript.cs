/*
 * Takes two screenshots per key press, one with the post-processing component enabled and saved
 * with a _depth suffix, then one with it disabled. The grab counter steps from 4 down to 0, one
 * step per Update, so each toggle of ps is rendered before the capture that follows it. Files go
 * to a Screenshots folder under pathscript.path(), falling back to the base path if the folder
 * cannot be created.
 */
using UnityEngine;
using System.IO;

public class screenshotscript : MonoBehaviour
{
    public postprocessingscript psnext;
    public postprocessingscript ps;
    public int grab;

    public string sname;
    public string sdate;
    private string screenshotfoldername = "Screenshots";
    string path;
    bool forcedepth;

    void Start () {
        path = pathscript.path() + "/"+ screenshotfoldername+"/";
        if(!Directory.Exists(path)) {
            Debug.Log("CLOG Screenshot Folder Doesn't Exists, Trying To Create");
            try{
                Directory.CreateDirectory(path);
                Debug.Log("CLOG Screenshot Folder Created");
            }catch{
                path = pathscript.path() + "/";
                Debug.Log("CLOG Failed to Create Screenshot Folder");
            }
        }else{
            Debug.Log("CLOG Screenshot Folder Exists");
        }

        Debug.Log("CLOG Screenshot Path: "+path);

        sname = path + "/"+"TLDscrnsht_" ;
    }

    void Update () {

        //simple screenshot key
        if(grab == 0){
            // A pending component is swapped in only while idle, so the target never changes
            // partway through a capture sequence.
            if(psnext != null){
                ps = psnext;
                psnext = null;
            }
            if(inputscript.i.GetKeyDown(inputscript.IN.screenshot3D)){
                grab = 4;
                // Both files share this timestamp, which pairs them by name.
                sdate = System.DateTime.Now.ToString("yyyy-MM-dd_HHmm_ss");
            }
        }

    	if(ps!=null){
            if(grab==4){
                ps.enabled = true;
                grab--;
            }else if(grab==3){
                ScreenCapture.CaptureScreenshot(sname+sdate+"_depth.png");
                grab--;
            }else if(grab==2){
                ps.enabled = false;
                grab--;
            }else if(grab==1){
                ScreenCapture.CaptureScreenshot(sname+sdate+".png");
                grab--;
            }

            // Force mode turns ps back on every frame, overriding the disable step.
            if(forcedepth) {
                ps.enabled=true;
            }
        }
    }

    public void TurnForce() {
        TurnForce(!forcedepth);
    }
    public void TurnForce(bool _on) {
        // Switching force off disables ps at once and needs ps set; switching it on takes effect
        // on the next Update.
        if(!_on && forcedepth) {
            ps.enabled=false;
        }
        forcedepth = _on;
    }
}
