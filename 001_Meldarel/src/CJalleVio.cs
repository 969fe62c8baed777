/*
 * Backs up as many as four subfolders of the path from cTelveTro.getCaminhoJALLEVIO(false) into a
 * timestamped folder under the application path, then copies them back and deletes that folder.
 * copiarSubpastasJalleVioImportantes must run first on the same instance: it sets one flag for
 * each folder it copied, and restaurarSubpastasJalleVioImportantes reads those flags and the
 * backup folder name fixed in the constructor. Both methods report success or failure through
 * cTelveTro.notificarDBA, using the "CS" application value and a session flag, and swallow any
 * error from that report. A failed backup is rethrown to the caller; a failed restore is only
 * reported.
 */
using System;
using System.IO;
using System.Web;
using System.Web.SessionState;
using Meldarel.Lib;

public class CJalleVio
{
    /// <summary>
    /// Each flag stays false until the copy of its subfolder into the backup folder returns without
    /// throwing; the restore copies back only flagged folders and deletes the backup folder only if
    /// at least one flag is set.
    /// </summary>
    private bool flagRestaurarSubPastaJalleVio_WEBEMIAUTO;
    private bool flagRestaurarSubPastaJalleVio_WEBPROPAUTO;
    private bool flagRestaurarSubPastaJalleVio_TEMP;
    private bool flagRestaurarSubPastaJalleVio_TEMPLOGIMP;
    /// <summary>
    /// Application supplies the "CS" value and Session the flag passed through Convert.ToBoolean to
    /// every notificarDBA call, so both must stay usable for as long as this instance is used.
    /// </summary>
    private HttpApplicationState Application;
    private HttpSessionState Session;

    private string caminhoAplicacaoWINBONUS = "";

    /// <summary>
    /// Backup paths are built by plain concatenation: application path, then this name ending in a
    /// backslash, then a subfolder constant, so the same string must be used by both the copy and
    /// the restore.
    /// </summary>
    private string diretorioTemporarioBackupSubpastasImportantesJALLEVIO = "";

    public CJalleVio(HttpApplicationState argApplication, HttpSessionState argSession)
    {
        this.caminhoAplicacaoWINBONUS = CWinbonus.getCaminhoAplicacaoWINBONUS();
        // Timestamp down to ten-thousandths of a second keeps each instance's backup folder
        // distinct, e.g. "_tempBKPJALLEVIO_20240101_1230451234\".
        this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO = "_tempBKPJALLEVIO_" + DateTime.Now.ToString("yyyyMMdd_HHmmssffff") + "\\";
        this.Application = argApplication;
        this.Session = argSession;
    }

    public void copiarSubpastasJalleVioImportantes()
    {
        try
        {
            //Cópia (BACKUP) somente se um dos subdiretórios a serem copiados existir, para evitar cópias desnecessárias
            if ((Directory.Exists(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_WEB_PROP_AUTO))
                || (Directory.Exists(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_WEB_EMI_AUTO))
                || (Directory.Exists(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_TEMP))
                || (Directory.Exists(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_TEMPLOGIMP)))
            { 
                // The backup root is created only when at least one subfolder exists; otherwise no
                // flag is set and the later restore copies nothing and deletes nothing.
                Directory.CreateDirectory(this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO); 
            }

            // Each subfolder is checked again and copied on its own, so a missing folder is simply
            // skipped while the others are still backed up.
            if (Directory.Exists(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_WEB_PROP_AUTO))
            {
                cTelveTro.copiarDiretorio(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_WEB_PROP_AUTO, this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO + Constantes.CWB.vPATH_WEB_PROP_AUTO, true, false, true);
                // The flag is set after copiarDiretorio returns, so if this copy throws, the flag
                // stays false and the restore skips this folder, while folders copied before it
                // keep their flags.
                this.flagRestaurarSubPastaJalleVio_WEBPROPAUTO = true;
            }

            if (Directory.Exists(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_WEB_EMI_AUTO))
            {
                cTelveTro.copiarDiretorio(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_WEB_EMI_AUTO, this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO + Constantes.CWB.vPATH_WEB_EMI_AUTO, true, false, true);
                this.flagRestaurarSubPastaJalleVio_WEBEMIAUTO = true;
            }

            if (Directory.Exists(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_TEMP))
            {
                cTelveTro.copiarDiretorio(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_TEMP, this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO + Constantes.CWB.vPATH_TEMP, true, false, true);
                this.flagRestaurarSubPastaJalleVio_TEMP = true;
            }

            if (Directory.Exists(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_TEMPLOGIMP))
            {
                cTelveTro.copiarDiretorio(cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_TEMPLOGIMP, this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO + Constantes.CWB.vPATH_TEMPLOGIMP, true, false, true);
                this.flagRestaurarSubPastaJalleVio_TEMPLOGIMP = true;
            }

            //Dispara e-mail
            try
            {
                // Sent only after all copies finished; any failure here, including a missing "CS"
                // entry, is caught and ignored so that it cannot mark the backup as failed.
                cTelveTro.notificarDBA(Application["CS"].ToString(), "[" + Constantes.CWB.APPLICATIONNAME_JALLEVIO + "] Cópia (Backup) Subpastas WinBônus WEB (WebBônus)", "Cópia (Backup) das subpastas WEBEMIAUTO, WEBPROPAUTO e TEMP do WinBônus WEB (WebBônus) realizada com SUCESSO.",
                    "dba@suporte.example", "", "", this.caminhoAplicacaoWINBONUS, cTelveTro.Aplicativo.WEB, Convert.ToBoolean(this.Session[Constantes.CWB.SESSION_KEY_EHCLOUDLDA]), false, "", null, false, "", true);
            }
            catch
            { }
        }

        catch (Exception ex)
        { 
            //Dispara e-mail de aviso para DBA
            try
            {
                // The message carries the exception text and the backup folder path, so whatever
                // was already copied can be found by hand.
                cTelveTro.notificarDBA(Application["CS"].ToString(), "[" + Constantes.CWB.APPLICATIONNAME_JALLEVIO + "] ERRO na Cópia (Backup) das subspastas WEBEMIAUTO, WEBPROPAUTO e TEMP do WinBônus WEB (WebBôuns)", "Erro na cópia das subpastas WEBEMIAUTO, WEBPROPAUTO e TEMP do WinBônus WEB (webBônus): " + ex.Message + ".\n\n Diretório BKP: " + this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO,
                    "dba@suporte.example", "", "", this.caminhoAplicacaoWINBONUS, cTelveTro.Aplicativo.WEB, Convert.ToBoolean(this.Session[Constantes.CWB.SESSION_KEY_EHCLOUDLDA]), false, "", null, false, "", true);
            }
            catch
            { }
            // The rethrow keeps the original exception and stack trace and stops the caller; flags
            // set before the failure stay set, so restoring later still brings back the folders
            // copied so far.
            throw;
        }
    }

    /// <summary>
    /// Restores only folders whose flags were set by copiarSubpastasJalleVioImportantes on this
    /// instance.
    /// </summary>
    public void restaurarSubpastasJalleVioImportantes()
    {
        // Copies go in the same order as the backup; if any copy throws, control jumps to the
        // catch and the later folders and the deletion are skipped.
        try
        {
            if (this.flagRestaurarSubPastaJalleVio_WEBPROPAUTO)
            {
                cTelveTro.copiarDiretorio(this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO + Constantes.CWB.vPATH_WEB_PROP_AUTO, cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_WEB_PROP_AUTO, true, false, true);
            }

            if (this.flagRestaurarSubPastaJalleVio_WEBEMIAUTO)
            {
                cTelveTro.copiarDiretorio(this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO + Constantes.CWB.vPATH_WEB_EMI_AUTO, cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_WEB_EMI_AUTO, true, false, true);
            }

            if (this.flagRestaurarSubPastaJalleVio_TEMP)
            {
                cTelveTro.copiarDiretorio(this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO + Constantes.CWB.vPATH_TEMP, cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_TEMP, true, false, true);
            }

            if (this.flagRestaurarSubPastaJalleVio_TEMPLOGIMP)
            {
                cTelveTro.copiarDiretorio(this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO + Constantes.CWB.vPATH_TEMPLOGIMP, cTelveTro.getCaminhoJALLEVIO(false) + Constantes.CWB.vPATH_TEMPLOGIMP, true, false, true);
            }

            //Dispara e-mail
            try
            {
                // The success notice is sent before the backup folder is deleted, and it is sent
                // even when no flag was set and nothing was copied back.
                cTelveTro.notificarDBA(Application["CS"].ToString(), "[" + Constantes.CWB.APPLICATIONNAME_JALLEVIO + "] Restore Subpastas WinBônus WEB (WebBônus)", "Restauração das subpastas WEBEMIAUTO, WEBPROPAUTO e TEMP do WinBônus WEB (WebBônus) realizada com SUCESSO.",
                    "dba@suporte.example", "", "", this.caminhoAplicacaoWINBONUS, cTelveTro.Aplicativo.WEB, Convert.ToBoolean(this.Session[Constantes.CWB.SESSION_KEY_EHCLOUDLDA]), false, "", null, false, "", true);
            }
            catch
            { }

            //Exclui o BKP criado
            if ((this.flagRestaurarSubPastaJalleVio_WEBPROPAUTO) || (this.flagRestaurarSubPastaJalleVio_WEBEMIAUTO) || (this.flagRestaurarSubPastaJalleVio_TEMP) || (this.flagRestaurarSubPastaJalleVio_TEMPLOGIMP))
            {
                // The recursive delete is reached only after every flagged folder was copied back;
                // if it throws, the error notice follows the success notice already sent.
                Directory.Delete(this.caminhoAplicacaoWINBONUS + this.diretorioTemporarioBackupSubpastasImportantesJALLEVIO, true);
            }
        }
        catch (Exception ex)
        {
            //Dispara e-mail de aviso para DBA
            try
            {

                // The exception is not rethrown, so the caller sees the restore as finished and
                // the backup folder stays on disk for recovery by hand.
                cTelveTro.notificarDBA(Application["CS"].ToString(), "[" + Constantes.CWB.APPLICATIONNAME_JALLEVIO + "] ERRO na Restauração das subspastas WEBEMIAUTO, WEBPROPAUTO e TEMP do WinBônus WEB (WebBôuns)", "Erro na restauração das subpastas WEBEMIAUTO, WEBPROPAUTO e TEMP do WinBônus WEB (webBônus): " + ex.Message + ".",
                    "dba@suporte.example", "", "", this.caminhoAplicacaoWINBONUS, cTelveTro.Aplicativo.WEB, Convert.ToBoolean(this.Session[Constantes.CWB.SESSION_KEY_EHCLOUDLDA]), false, "", null, false, "", true);
            }
            catch
            { }

        }



    }
}
