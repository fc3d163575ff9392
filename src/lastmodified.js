<script type="text/javascript">
//<![CDATA[
document.write("Last modified: " + document.lastModified);
//]]>
</script>
